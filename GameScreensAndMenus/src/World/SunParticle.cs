/*
 * Pooled particle for sun rays: each starts at the emitting sun with a random direction and
 * orientation and a tint from the gameplay settings. It grows and drifts outward for about sixty
 * updates, fades over its last eight and then flags itself for deletion. Its static constructor
 * sets up a pool of 100 and registers a default ParticleProcessorEmitter with EmitterManager.
 */
using System.Runtime;
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus.World
{
    class SunParticle : SimpleParticle
    {
        /// <summary>
        /// Grows by 0.01 per update from 0.001, reaching 0.601 at life 60; rendering adds another
        /// 0.001.
        /// </summary>
        public float size;
        public float spin;
        /// <summary>
        /// Added to spin each update; chosen within ±0.01.
        /// </summary>
        public float spinAmount;

        private SunParticle()
        {
            ResetToInitialState();
        }
        public void ResetToInitialState()
        {
            size = 0.001f;
            spin = 0;
            spinAmount = 0;
        }

        static Emitter DefaultEmitterForSunParticles;

        static SunParticle()
        {
            DefaultEmitterForSunParticles = new ParticleProcessorEmitter();
            EmitterManager.AddEmitter(DefaultEmitterForSunParticles);

            ItemDispenser2<SunParticle>.InitiliseItemDispenser
            (
                CreateNewInstance, 100
            );
        }

        #region Particle members

        public void RandomiseValues()
        {
            // Both resets are needed: the base one clears the shared particle state, and this
            // class's own clears size and spin.
            base.ResetToInitialState();
            ResetToInitialState();

            position = Vector3.Zero;

            direction = GenerateRandom.DirectionVector();

            colour = GameWorld.GameplaySettings.SunRays.ToVector4();
            
            // Replaces the settings colour's alpha, so every ray starts translucent.
            colour.W = 0.2f;

            spin = GenerateRandom.Float(6.28f);
            spinAmount = GenerateRandom.FloatPositiveOrNegative(0.01f);

            
            // Random orientation per particle, used by SendToBeRendered.
            positionAndDirection = new Axes3DStruct(
                    GenerateRandom.RotationMatrix());
        }

        #endregion

        #region Dispenser

        public static SunParticle CreateNewInstance()
        {
            SunParticle particle = new SunParticle();
            return particle;
        }
        public static SunParticle GetItemFromDispenser()
        {
            return ItemDispenser2<SunParticle>.DispenseItem();
        }

        public static void ReturnItemToDispenser(SunParticle particle)
        {
            ItemDispenser2<SunParticle>.ReturnItem(particle);
        }

        public override void ReturnParticleTo_Dispenser()
        {
            ReturnItemToDispenser(this);
        }

        public static int NumberFreeInDispenser()
        {
            return ItemDispenser2<SunParticle>.ReservesLeft;
        }

        #endregion
        
        public override void Update()
        {
            life++;
            size = size + 0.01f;
            spin = spin + spinAmount;

            const int numLifeToEndWith = 8;
            // Fading starts at life 52, where a is 1, and ends at life 60 with a = 1 − 8/9 ≈ 0.11.
            // Alpha thus goes from 0.15 to about 0.017, after dropping straight from 0.2 to 0.15
            // on the first fading update.
            if (life >= 60 - numLifeToEndWith)
            {
                float a = 1f - (life - (60 - numLifeToEndWith)) / (numLifeToEndWith + 1f);
                
                colour.W = a * 0.15f;
            }

            const float sunSpeed = 0.0001f;

            // Moves 0.0003 along direction per update, about 0.018 over the particle's life.
            position += direction * sunSpeed * 3f;
            // Flagged for deletion on the update where life reaches 61.
            if (life > 60)
                isToBeDeleted = true;
        }

        /// <summary>
        /// Draws a screen-facing quad rotated by spin.
        /// </summary>
        public void SendToBeRendered_old()
        {
            polyRenderer.AddScreenAlignedPolygon(Position,
                0.001f + size, 0.001f + size, Colour, spin);
        }
        public override void SendToBeRendered()
        {
            // Draws with the random orientation stored in positionAndDirection instead of spin.
            polyRenderer.AddPolygon(Position,
                0.001f + size, 0.001f + size, Colour,
                ref positionAndDirection.rotation);
        }

        protected override Emitter DefaultEmitter()
        {
            return DefaultEmitterForSunParticles;
        }

    }
}
