/*
 * A pooled particle type: the static constructor sets up an ItemDispenser2 pool with
 * CreateNewInstance and a count of 200, and particles are taken from and returned to it.
 * AddParticle takes one from the pool, randomises its colour and direction, places it and adds it
 * to a shared EnergyBoltParticleProcessorEmitter, which the static constructor also registers with
 * EmitterManager. Each Update moves the particle a small step and marks it for deletion after a
 * few updates, and the emitter renders it as a tiny screen-aligned quad.
 */
using Microsoft.Xna.Framework;
using QualeTor;


namespace GameScreensAndMenus.World
{
    class EnergyBoltParticle : SimpleParticle
    {
        static private Emitter DefaultEmitterForRainbowParticle;
        public float size;
        public float alphaDecayPerFrame;
        public Vector3 initialPosition;





        /// <summary>
        /// Private, so instances come only from CreateNewInstance, which the pool calls.
        /// </summary>
        private EnergyBoltParticle()
        {
            this.ResetToInitialState();
        }

        
        public void ResetToInitialState()
        {
            base.ResetToInitialState();
            this.size = 0;   
            this.alphaDecayPerFrame = 0.0f;
            this.initialPosition = Vector3.Zero;
        }





        public void RandomiseValues()
        {
            // Resetting first stops size, alpha decay and other values from the particle's
            // previous use carrying over.
            this.ResetToInitialState();

            this.position = Vector3.Zero;

            this.direction = GenerateRandom.DirectionVector();
            this.colour = GenerateRandom.Vec4OpaqueColour();

        }


        static EnergyBoltParticle()
        {
            EnergyBoltParticle.DefaultEmitterForRainbowParticle = new EnergyBoltParticleProcessorEmitter();
            EmitterManager.AddEmitter(EnergyBoltParticle.DefaultEmitterForRainbowParticle);
            ItemDispenser2<EnergyBoltParticle>.InitiliseItemDispenser(CreateNewInstance, 200);
        }


        public static EnergyBoltParticle CreateNewInstance()
        {
            EnergyBoltParticle p = new EnergyBoltParticle();
            return p;
        }


        public static EnergyBoltParticle GetItemFromDispenser()
        {
            return ItemDispenser2<EnergyBoltParticle>.DispenseItem();
        }


        public static void ReturnItemToDispenser(EnergyBoltParticle particle)
        {
            ItemDispenser2<EnergyBoltParticle>.ReturnItem(particle);
        }






        /// <summary>
        /// Called through the base type so the particle goes back into this type's pool.
        /// </summary>
        public override void ReturnParticleTo_Dispenser()
        {
            EnergyBoltParticle.ReturnItemToDispenser(this);
        }






        public static int NumberFreeInDispenser()
        {
            return ItemDispenser2<EnergyBoltParticle>.ReservesLeft;
        }





        static internal void AddParticle(Vector3 pos, int direction)
        {
            EnergyBoltParticle p = EnergyBoltParticle.GetItemFromDispenser();
            p.RandomiseValues();
            p.position = pos;
            p.AddParticleToDefaultEmitter();
        }

        public override void Update()
        {
            this.life++;

            // Movement follows the Z axis of positionAndDirection at 0.32 / 128 = 0.0025 units per
            // update.
            Vector3 vel = this.positionAndDirection.GetZAxis();
            
            const float speed = 0.32f;
            const int lifetime = 4;


            {
                {
                    this.position += vel * (speed / 128.0f);
                }
            }

            {
                colour.W -= this.alphaDecayPerFrame;
                // Keeps alpha from dropping below zero.
                if (this.colour.W < 0)
                {
                    this.colour.W = 0;
                }
            }


            // Because life is incremented first, the particle is marked on the update where life
            // goes past 4.
            if (life > lifetime)
            {
                this.isToBeDeleted = true;
            }
        }




        public override void SendToBeRendered()
        {
            // Each particle adds a 0.003 by 0.003 screen-aligned quad in its own colour.
            Particle.polyRenderer.AddScreenAlignedPolygon(this.Position, 0.003f, 0.003f, this.Colour);
        }

        protected override Emitter DefaultEmitter()
        {
            return EnergyBoltParticle.DefaultEmitterForRainbowParticle;
        }
    }
}
