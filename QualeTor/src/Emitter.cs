/*
 * Keeps the particles of one emitter in a list, advances them each frame and hands them to a
 * primitive renderer. Particles join through AddParticle, which links each one back to its
 * emitter. Each update walk calls every particle's Update, and any particle that then reports
 * deletion is returned to its dispenser and unlinked. ReturnParticles and
 * ResetToInitialStateClearLists empty the list the same way but skip the update. Rendering opens
 * one quadrilateral batch and asks each particle to send itself. ParticleProcessorEmitter is a
 * concrete emitter that reports itself permanent.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace QualeTor
{
    public abstract class Emitter
    {
        protected const int maxParticlesPerEmitter = 600;

        private Axes3D axes;
        protected Vector3 position;

        /// <summary>
        /// Particles owned by this emitter, newest first; a particle is unlinked here at the moment
        /// it is returned to its dispenser.
        /// </summary>
        protected GFLinkedList<Particle> particles;
        
        protected bool isEmitting;
        protected int maxParticleLife;
        protected int maxNumberPerFrame;
        private bool isToBeDeleted;

        public Emitter() : this(Vector3.Zero)
        {
            
        }

        public Emitter(Vector3 pos)
        {
            axes = new Axes3D();
            particles = new GFLinkedList<Particle>(maxParticlesPerEmitter);
            Initialise(pos);
        }

        /// <summary>
        /// Shared by construction and reset: not emitting, particle life 60, one particle per
        /// frame, not marked for deletion.
        /// </summary>
        private void Initialise(Vector3 pos)
        {
            position = pos;

            isEmitting = false;
            maxParticleLife = 60;
            maxNumberPerFrame = 1;
            isToBeDeleted = false;
        }

        /// <summary>
        /// Returns every particle before resetting the fields, and puts the position back at the
        /// origin rather than at the position given to the constructor.
        /// </summary>
        protected void ResetToInitialStateClearLists()
        {
            ReturnParticles();
            Initialise(Vector3.Zero);
        }

        public void StartEmitting()
        {
            isEmitting = true;
        }

        public void StopEmitting()
        {
            isEmitting = false;
        }

        public virtual void Update()
        {
            GenericUpdateParticles();
        }

        public virtual void ReturnEmitterToDispenser()
        {
        }

        public void GenericUpdateParticles()
        {
            LinkedListNode<Particle> nextNode = null;
            for (var node = particles.First; node != null; node = nextNode)
            {
                // Next is read before the current node may be removed, so the walk can continue
                // past a removed node.
                nextNode = node.Next;
                node.Value.Update();
                if (node.Value.IsToBeDeleted)
                {
                    // A particle that flags itself during its own Update is returned and removed
                    // in that same call, before the next particle is touched.
                    node.Value.ReturnParticleTo_Dispenser();
                    particles.Remove(node);
                }
            }
        }

        public void AddParticle(Particle newParticle)
        {
            newParticle.parentEmitter = this;
            particles.AddFirst(newParticle);
        }

        /// <summary>
        /// Empties the list whatever the particles' state, without updating them first.
        /// </summary>
        public void ReturnParticles()
        {
            LinkedListNode<Particle> nextNode = null;
            for (var node = particles.First; node != null; node = nextNode)
            {
                nextNode = node.Next;
                node.Value.ReturnParticleTo_Dispenser();
                particles.Remove(node);
            }
        }

        public virtual void SendToRenderer(PrimitiveRenderer polygonRenderer)
        {
            // An empty emitter returns early, so no empty batch is started.
            if (particles.Count == 0)
            {
                return;
            }
            polygonRenderer.StartNewBatch(PrimitiveRendererType.Quadrilateral);
            foreach (Particle particle in particles.linkedList)
            {
                particle.SendToBeRendered();
            }
        }
        
        protected void SetToBeDeleted()
        {
            isToBeDeleted = true;
        }

        /// <summary>
        /// Each concrete emitter must say whether it is permanent; ParticleProcessorEmitter answers
        /// true.
        /// </summary>
        public abstract bool IsPermanentType
        {
            get;
        }

        /// <summary>
        /// Read-only within the assembly; only subclasses can set it, through SetToBeDeleted.
        /// </summary>
        internal bool IsToBeDeleted
        {
            get { return isToBeDeleted; }
        }
    }

    public class ParticleProcessorEmitter : Emitter
    {
        /// <summary>
        /// Repeats the update-and-remove walk of GenericUpdateParticles inline instead of calling
        /// the base method.
        /// </summary>
        public override void Update()
        {
            LinkedListNode<Particle> nextNode = null;
            for (LinkedListNode<Particle> node = particles.First; node != null; node = nextNode)
            {
                nextNode = node.Next;
                node.Value.Update();
                if (node.Value.IsToBeDeleted)
                {
                    node.Value.ReturnParticleTo_Dispenser();
                    particles.Remove(node);
                }
            }
        }

        public override bool IsPermanentType
        {
            get { return true; }
        }
    }
}
