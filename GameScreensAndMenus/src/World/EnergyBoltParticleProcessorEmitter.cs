/*
 * Holds the energy bolt texture and renders this emitter's particles as one additive, textured
 * quad batch. LoadContent has to run before the first render so the batch gets a loaded texture.
 */
using QualeTor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace GameScreensAndMenus.World
{
    public class EnergyBoltParticleProcessorEmitter : ParticleProcessorEmitter
    {
        public static Texture2D energyBoltTexture1;


        public static void LoadContent(ContentManager contentManager)
        {
            EnergyBoltParticleProcessorEmitter.energyBoltTexture1 = contentManager.Load<Texture2D>("AIGame\\EnergyBoltTex1");
        }


        override public void SendToRenderer(PrimitiveRenderer polygonRenderer)
        {
            // An emitter with no particles returns before starting a batch, so no empty batch is
            // created.
            if (this.particles.Count == 0)
            {
                return;
            }

            polygonRenderer.StartNewBatch(PrimitiveRendererType.Quadrilateral);
            polygonRenderer.CurrentPrimitiveBatch.SetStateAdditiveBlend();
            polygonRenderer.CurrentPrimitiveBatch.IsTextured = true;
            polygonRenderer.CurrentPrimitiveBatch.texture2D = EnergyBoltParticleProcessorEmitter.energyBoltTexture1;


            // The batch is configured first, then each particle adds its quad through its own
            // SendToBeRendered.
            foreach (Particle p in this.particles.linkedList)
            {
                p.SendToBeRendered();
            }
        }// end of method
    }
}
