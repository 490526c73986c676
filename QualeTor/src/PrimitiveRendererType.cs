/*
 * Lists kinds of primitive drawing, numbered from 1, and a four-vertex coloured polygon whose
 * corners are private fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QualeTor
{
    public enum PrimitiveRendererType
    {
        Quadrilateral = 1,
        Line,
        ThickLine
    }

    struct SimplePolygon
    {
        VertexPositionColor A;
        VertexPositionColor B;
        VertexPositionColor C;
        VertexPositionColor D;
    }

}
