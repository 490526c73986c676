/*
 * Permanent emitter that spawns one SunParticle at its own position on every update and draws its
 * particles as additively blended, textured quads.
 */
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus.World

{
    class SunEmitter : Emitter
    {

        public static Texture2D starTexture = null;

        static SunEmitter()
        {
            // starTexture is static, so any construction, including the instance constructor's
            // reset, clears it for every SunEmitter; it has to be assigned afterwards for the
            // texture to show.
            starTexture = null;
        }

        internal SunEmitter(float x, float y, float z)
            : base(new Vector3(x, y, z))
        {
            starTexture = null;
        }

        public override bool IsPermanentType
        {
            // Reports itself as permanent, unlike BlockExplosionEmitter.
            get { return true; }
        }

        public override void Update()
        {
            Vector3 emitDir = QualeTor.GenerateRandom.DirectionVector();

        SunParticle star = SunParticle.GetItemFromDispenser();
        // RandomiseValues zeroes position, so the emitter's position is set only after this call.
        star.RandomiseValues();
        
        star.position = position;
        
        AddParticle(star);

            // The new particle is added before the update pass over all particles.
            GenericUpdateParticles();
        }

        public override void SendToRenderer(PrimitiveRenderer polygonRenderer)
        {
            // An empty emitter opens no batch.
            if (particles.Count == 0)
                return;

            polygonRenderer.StartNewBatch(PrimitiveRendererType.Quadrilateral);

            polygonRenderer.CurrentPrimitiveBatch.IsTextured = true;
            polygonRenderer.CurrentPrimitiveBatch.texture2D = starTexture;
            polygonRenderer.CurrentPrimitiveBatch.SetStateAdditiveBlend();            
            foreach (Particle particle in particles.linkedList)
                particle.SendToBeRendered();
        }
    }

}
