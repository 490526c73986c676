/*
 * Draws a unit-sphere model through a custom shader fed by a 3D turbulence texture. LoadContent
 * must run before Draw, because it installs the effect on the sphere's first mesh part and binds
 * the volume texture. Each Draw advances the animation and sets the shader matrices before
 * drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using QualeTor;

namespace GameScreensAndMenus
{
    public class SpecialEffectsSphere
    {
        Model Sphere = null;
        Model SphereReversedNormals = null;
        Texture3D turbulenceVolume = null;
        Effect planetShader = null;

        Axes3DStruct axes = Axes3DStruct.ZeroRotationaAndPosition;
        float animateTurbulence;

        public SpecialEffectsSphere()
        {
            animateTurbulence = 0;
        }


        public void LoadContent(ContentManager contentManager)
        {
            Sphere = contentManager.Load<Model>(@"AIGame\TexturedMappedUnitSphere1");
            SphereReversedNormals = contentManager.Load<Model>(@"AIGame\TexturedUnitSphereReversedFaces");
            turbulenceVolume = contentManager.Load<Texture3D>(@"AIGame\TurbulenceVolumeL8c");
            planetShader = contentManager.Load<Effect>(@"AIGame\SpecialEffectsSphere");
            Sphere.Meshes[0].MeshParts[0].Effect = planetShader;
            planetShader.Parameters["TurbulenceVolumeTexure"].SetValue(turbulenceVolume);          
        }

        public void Draw(GraphicsDevice graphicsDevice, ref Matrix viewMat, ref Matrix projMat)
        {
            // Steps by 0.01 and wraps from 0.9 to -0.9. The absolute value plus 0.05 sweeps from
            // 0.95 down to 0.05 and back up, about every 180 draws.
            animateTurbulence += 0.01f;
            if (animateTurbulence > 0.9f)
            {
                animateTurbulence = -0.9f;
            }

            float animateTurT = Math.Abs(animateTurbulence) + 0.05f;

            // Shrinks the unit sphere to 0.078125 and then moves its centre to (0.5, 0.5, 0.5).
            Matrix sphereSizeScale = Matrix.CreateScale(0.078125f);

            planetShader.Parameters["World"].SetValue(sphereSizeScale * Matrix.CreateTranslation(0.5f, 0.5f, 0.5f));

            planetShader.Parameters["View"].SetValue(viewMat);
            planetShader.Parameters["Projection"].SetValue(projMat);
            planetShader.Parameters["animateTurbulence"].SetValue(animateTurT);  //turbulence levels are mirror imaged about the noise location zero point.
 
            Sphere.Meshes[0].Draw();
        }
    }
}
