using System.Collections.Generic;

namespace QualeTor
{
    /// <summary>
    /// Holds every emitter, updates them once a frame and sends them to the renderer. Emitters
    /// that set themselves to be deleted are dropped and returned to their dispenser. Permanent
    /// emitters (the per-particle-type ones registered once from static constructors) stay
    /// across Reset and only lose their particles.
    /// </summary>
    public static class EmitterManager
    {
        private static List<Emitter> emitters = new List<Emitter>();

        public static void AddEmitter(Emitter emitter)
        {
            emitters.Add(emitter);
        }

        /// <summary>
        /// Hands the particle to the emitter that its type uses.
        /// </summary>
        public static void AddParticle(Particle particle)
        {
            particle.AddParticleToDefaultEmitter();
        }

        public static void ConnectToRenderer(PrimitiveRenderer renderer)
        {
            Particle.ConnectToRenderer(renderer);
        }

        public static void Update()
        {
            for (int i = 0; i < emitters.Count; i++)
            {
                emitters[i].Update();
            }
            for (int i = emitters.Count - 1; i >= 0; i--)
            {
                if (emitters[i].IsToBeDeleted)
                {
                    Emitter emitter = emitters[i];
                    emitters.RemoveAt(i);
                    emitter.ReturnEmitterToDispenser();
                }
            }
        }

        public static void SendToRenderer(PrimitiveRenderer renderer)
        {
            foreach (Emitter emitter in emitters)
            {
                emitter.SendToRenderer(renderer);
            }
        }

        /// <summary>
        /// Clears the level's emitters, so nothing from the last level is drawn in the next.
        /// </summary>
        public static void Reset()
        {
            for (int i = emitters.Count - 1; i >= 0; i--)
            {
                Emitter emitter = emitters[i];
                emitter.ReturnParticles();
                if (!emitter.IsPermanentType)
                {
                    emitters.RemoveAt(i);
                    emitter.ReturnEmitterToDispenser();
                }
            }
        }
    }
}
