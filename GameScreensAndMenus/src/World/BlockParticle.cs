/*
 * Pooled particle that drifts along a direction, grows each update, fades out after fifty updates
 * and is drawn as a screen-facing square. Its static constructor creates a pool of 500 and
 * registers a ParticleProcessorEmitter with EmitterManager as the default owner. Emitters take
 * particles with GetItemFromDispenser, call RandomiseValues, then overwrite position, direction
 * and colour.
 */
using QualeTor;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameScreensAndMenus.World
{
    public class BlockParticle : Particle
    {
        #region Properties & Fields
        public Vector3 position;
        public Vector3 direction;
        public float size;
        public float rotation;
        public float sizeIncr;
        public float rotationIncr;
        public Vector4 colour;

        /// <summary>
        /// Returned by DefaultEmitter; created once in the static constructor and shared by all
        /// BlockParticles.
        /// </summary>
        static Emitter DefaultEmitterForBlockParticle;

        public override Vector3 Position { get { return position; } }
        public override Color Colour
        {
            get { return new Color(colour); }
        }

        #endregion
        
        private BlockParticle()
        {
            ResetToInitialState();
        }

        public void ResetToInitialState()
        {
            // Base state is cleared first, then this class's own fields, so a recycled particle
            // starts fresh.
            base.ResetToInitialState();
            position = Vector3.Zero;
            direction = Vector3.Zero;
            size = 0;
            life = 0;
            colour = Color.Beige.ToVector4();
            isToBeDeleted = false;
            
            rotation = 0;
            sizeIncr = 0;
            rotationIncr = 0;
        }
        public void RandomiseValues()
        {
            ResetToInitialState();
            // Random unit direction; BlockExplosionEmitter adds its own bias afterwards.
            direction = GenerateRandom.DirectionVector();
            
            colour = Color.White.ToVector4();
            
            rotation = 0;
        }

        #region Dispenser

        static BlockParticle()
        {
            DefaultEmitterForBlockParticle = new ParticleProcessorEmitter();
            EmitterManager.AddEmitter(DefaultEmitterForBlockParticle);

            ItemDispenser2<BlockParticle>.InitiliseItemDispenser(CreateNewInstance, 500);
        }

        public static BlockParticle GetItemFromDispenser()
        {
            return ItemDispenser2<BlockParticle>.DispenseItem();
        }

        public static void ReturnItemToDispenser(BlockParticle particle)
        {
            ItemDispenser2<BlockParticle>.ReturnItem(particle);
        }

        public override void ReturnParticleTo_Dispenser()
        {
            ReturnItemToDispenser(this);
        }

        public static int NumberFreeInDispenser()
        {
            return ItemDispenser2<BlockParticle>.ReservesLeft;
        }
        public static BlockParticle CreateNewInstance()
        {
            BlockParticle particle = new BlockParticle();
            return particle;
        }

        #endregion
        
        public override void Update()
        {
            // Size is set on the first update rather than in reset, so every particle starts at
            // 0.01171875 whatever size was assigned before.
            if (life == 0)
                size = 0.01171875f;

            // 0.25 / 192 ≈ 0.0013 units per update along direction, with about 0.00052 of growth
            // per update.
            const float MovementSpeedFactor = 0.25f / (24f * 8f);
            const float growthRatio = 0.00052083336f;
            position += direction * MovementSpeedFactor;
            size += growthRatio;


            rotation += rotationIncr;

            // With the 0.4 alpha from BlockExplosionEmitter, fading starts at life 51 and alpha
            // falls below 0.05 after about 18 updates, near life 68.
            if (life > 50)
            {
                colour.W -= 0.02f;
                if (colour.W < 0.05f)
                    isToBeDeleted = true;
            }

            life++;
        }


        public override void SendToBeRendered()
        {
            // Width and height both equal size, so the quad stays square as it grows.
            polyRenderer.AddScreenAlignedPolygon(Position, size, size, Colour);
        }
        protected override Emitter DefaultEmitter()
        {
            return DefaultEmitterForBlockParticle;
        }
    }
}
