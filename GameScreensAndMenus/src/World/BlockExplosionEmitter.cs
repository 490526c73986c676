/*
 * Pooled, short-lived emitter that throws a burst of textured BlockParticles from a point, biased
 * along a direction. A static constructor fills a pool of 100 instances through ItemDispenser2;
 * callers take one with GetItemFromDispenser and set it up with ResetAndInitialise. Each Update
 * first advances the existing particles, then adds four new ones during the first eight updates,
 * and on the 101st update flags itself for deletion. LoadContent must run before drawing so the
 * shared texture is set.
 */
using System;
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus.World
{
    public class BlockExplosionEmitter : Emitter
    {
        int emitterLife;
        /// <summary>
        /// Set true by ResetAndInitialise; nothing in this class clears it.
        /// </summary>
        public bool active = false;
        public Vector3 direction;
        
        /// <summary>
        /// When true, spawned particles are red instead of taking their colour from the position.
        /// </summary>
        public bool isBaddieBlock;

        /// <summary>
        /// Shared by every instance and null until LoadContent runs.
        /// </summary>
        public static Texture2D steamTexture = null;

        #region DefaultSeeder

        static BlockExplosionEmitter()
        {
            // Runs once before the type is first used, so the pool exists before any
            // GetItemFromDispenser call.
            ItemDispenser2<BlockExplosionEmitter>.InitiliseItemDispenser(CreateNewInstance, 100);
        }

        #endregion

        #region Initialise & Reset
        
        private BlockExplosionEmitter()
            : this(Vector3.Zero, Vector3.Forward, false)
        { }
        private BlockExplosionEmitter(Vector3 pos, Vector3 dir, bool baddieBlock)
            : base(pos)
        {
            ResetAndInitialise(pos, dir, baddieBlock);
        }

        public void ResetAndInitialise(Vector3 pos, Vector3 dir, bool baddieBlock)
        {
            // Clearing the lists keeps a recycled emitter from carrying particles over from its
            // previous use.
            ResetToInitialStateClearLists();

            position = pos;
            emitterLife = 0;
            direction = dir;
            active = true;
            isBaddieBlock = baddieBlock;
        }

        #endregion

        #region Dispenser
        
        public static BlockExplosionEmitter CreateNewInstance()
        {
            return new BlockExplosionEmitter();
        }
        public static BlockExplosionEmitter GetItemFromDispenser()
        {
            return ItemDispenser2<BlockExplosionEmitter>.DispenseItem();
        }
        public static void ReturnItemToDispenser(BlockExplosionEmitter emitter)
        {
            ItemDispenser2<BlockExplosionEmitter>.ReturnItem(emitter);
        }
        public override void ReturnEmitterToDispenser()
        {
            ReturnItemToDispenser(this);
        }
        public static int NumberFreeInDispenser()
        {
            return ItemDispenser2<BlockExplosionEmitter>.ReservesLeft;
        }
        
        #endregion

        #region Emitter Members

        public override bool IsPermanentType
        { get { return false; } }

        public static void LoadContent(ContentManager contentManager)
        {
            steamTexture = contentManager.Load<Texture2D>(@"AIGame\Smoke");
        }

        public override void Update()
        {
            GenericUpdateParticles();

            const int lifeAtWhichParticlesOfExplosionShouldStop = 8;

            int maxNumParticlesPerEmission = 4;

            float baddieBlockRotSpeed = 0.02f;

            // emitterLife is 0 to 7 in the spawning updates, giving 8 × 4 = 32 particles per
            // explosion.
            if (((emitterLife % 1) == 0) && (emitterLife < lifeAtWhichParticlesOfExplosionShouldStop))
            {
                #region spawn particles

                int numberPerEmission = maxNumParticlesPerEmission;

                // The emitter's position doubles as RGB, so colour depends on where the explosion
                // happens; position (0.5, 0.2, 0.9) gives that RGB at alpha 0.4.
                Vector4 col =  new Vector4(position, 0.4f);

                for (int i = 0; i < numberPerEmission; i++)
                {
                    BlockParticle particle = BlockParticle.GetItemFromDispenser();
                    particle.RandomiseValues();

                    particle.parentEmitter = this;

                    particle.position = position;
                    // Adding three times a unit direction to a random unit vector and normalising
                    // keeps every particle within about 19.5 degrees (arcsin 1/3) of that
                    // direction.
                    particle.direction = Vector3.Normalize(
                        particle.direction + direction * 3f);
                    particle.colour = col;

                    if (isBaddieBlock == true)
                        particle.colour = new Vector4(1, 0, 0, 0.4f);

                    // Each particle gets its own rotation step per update, between -0.02 and 0.02.
                    particle.rotationIncr = GenerateRandom.Float(-baddieBlockRotSpeed, baddieBlockRotSpeed);

                    particles.AddLast(particle);


                }

                #endregion
                
            }

            emitterLife++;

            if (emitterLife > 100)
            {
                SetToBeDeleted();
            }
        }


        public override void SendToRenderer(PrimitiveRenderer polygonRenderer)
        {
            // Returning early for an empty emitter avoids opening a batch with nothing in it.
            if (particles.Count == 0)
                return;

            polygonRenderer.StartNewBatch(PrimitiveRendererType.Quadrilateral);
            polygonRenderer.CurrentPrimitiveBatch.IsTextured = true;
            polygonRenderer.CurrentPrimitiveBatch.texture2D = steamTexture;
            // Additive blending makes overlapping particles brighten each other.
            polygonRenderer.CurrentPrimitiveBatch.SetStateAdditiveBlend();
            
            foreach (Particle particle in particles.linkedList)
                particle.SendToBeRendered();
        }
        #endregion

    }
}
