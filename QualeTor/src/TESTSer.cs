using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QualeTor
{
    // The XmlRootAttribute specifies the name and XML namespace of
    // the root element that this struct represents.
    [XmlRootAttribute("Organizer",
    Namespace = null, IsNullable = false)]
    public struct TESTSer
    {
        /// <summary>
        /// Serialized as an attribute of the Organizer root; bb becomes a child element.
        /// </summary>
        [XmlAttributeAttribute]
        public int aa;
        public float bb;
    }
}
