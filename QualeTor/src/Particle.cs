using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QualeTor
{
    /// <summary>
    /// Base for pooled particles; subclasses supply position, colour, drawing and the emitter they
    /// belong to.
    /// </summary>
    public abstract class Particle
    {
        
        /// <summary>
        /// Each particle sends itself to be drawn from SendToBeRendered(),
        /// through this renderer:
        /// polyRenderer.AddScreenAlignedPolygon(position, diameter, diameter, colour);
        /// </summary>
        protected internal static PrimitiveRenderer polyRenderer = null;


        public abstract Vector3 Position { get; }
        public abstract Color Colour { get; }

        public abstract void SendToBeRendered();

        /// <summary>
        /// Counts frames since the last reset; Update adds one per call.
        /// </summary>
        public int life;

        /// <summary>
        /// Every particle stores a ref to its parent, and can access it to accumulate forces etc.
        /// </summary>
        public Emitter parentEmitter;
        internal Emitter GetDefaultEmitter()
        { return DefaultEmitter(); }


        /// <summary>
        /// Used as flag so a container class can work out whether a Particle has died from
        /// it's location (eg. off screen etc).  
        /// </summary>
        protected internal bool isToBeDeleted;
        /// <summary>
        /// Read by containers to decide whether to remove a particle.
        /// </summary>
        internal bool IsToBeDeleted
        {
            get { return isToBeDeleted;  }
        }

        /// <summary>
        /// Connect the particle engine with which ever way we take the 3D objects and 
        /// draw them on screen.
        /// </summary>
        /// <param name="renderer">A class  which can draw objects in ways required by the 
        /// particle engine User.  For example, the user may wish to draw all the background particles
        /// with different rendering algorithm to foreground particles.</param>
        public static void ConnectToRenderer(PrimitiveRenderer renderer)
        {
            Particle.polyRenderer = renderer;
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public Particle()
        {
            life = 0;
            isToBeDeleted = false;
            parentEmitter = null;    
        }

        /// <summary>
        /// Mirrors the constructor so a pooled particle can be reused as if new; subclass fields
        /// are not touched here.
        /// </summary>
        public void ResetToInitialState()
        {
            life = 0;
            isToBeDeleted = false;
            parentEmitter = null;
        }
        public virtual void Update()
        {
            ++life;
        }

        
        protected abstract Emitter DefaultEmitter();

        
        /// <summary>
        ///  Add the specific type of particle to the emitter which that type of particle uses.
        ///  We need to pass the particle to the correct object before we can spawn it.
        /// </summary>
        public void AddParticleToDefaultEmitter()
        {
            Emitter emitter = GetDefaultEmitter();
            emitter.AddParticle(this);
        }
        public virtual void ReturnParticleTo_Dispenser()
        { }
    }

    public class SimpleParticle 
        : Particle
    {
        /// <summary>
        /// Each type of particle needs to know its own emitter, so we can spawn it 
        /// without the client having to know which emitter it uses.
        /// (We can't just spawn a particle, because it gets coupled to a specific emitter,
        /// and that is whats in the factory DefaultEmitter() method.)
        /// 
        /// Particle has an abstract method DefaultEmitter(), which is defined below to
        /// return "SimpleParticle.DefaultEmitterForSimpleParticle".
        /// </summary>
        private static Emitter DefaultEmitterForSimpleParticle;

        /***********************************************************/
        /// Particle's Data Members.
        /***********************************************************/

        public Axes3DStruct positionAndDirection;  // used when just position vector isn't enough.
        public Vector3 position;                   // Simple; used when can.
   
        public Vector3 direction;
        public Vector4 colour;

        /// Particle overrides these with actual data
        
        /// <summary>
        /// This property provides the position of the particle from its position Vector3.
        /// </summary>
        public override Vector3 Position 
        { 
            get 
            {
                return position;
            } 
        }
        
        /// <summary>
        /// This property provides the color used to render the particle.  This is converted 
        /// from a Vector4 Type, to a XNA Color Type.
        /// </summary>
        public override Color Colour 
        { 
            get 
            { 
                return new Color(colour); 
            } 
        }


        // Constructor.
        protected SimpleParticle()
            : base()
        {
           positionAndDirection = new Axes3DStruct();
           position = new Vector3();
           direction = new Vector3();

            life = 0;
            colour = Color.Beige.ToVector4();
            isToBeDeleted = false;
        }

        /// <summary>
        /// Runs once, on first use of SimpleParticle, so all SimpleParticles share one emitter
        /// registered with EmitterManager.
        /// </summary>
        static SimpleParticle()
        {
            DefaultEmitterForSimpleParticle = new ParticleProcessorEmitter();
            EmitterManager.AddEmitter(DefaultEmitterForSimpleParticle);
        }
        
        /// <summary>
        /// Update() needs to be designed to do whatever the particle needs to do
        /// each frame - which will always involve applying the force defined by
        /// the emitter, and updating position.
        /// </summary>
        public override void Update()
        {
            // Movement per frame is direction scaled by 0.0005, e.g. a direction of length 1000
            // moves 0.5 units a frame.
            position += (direction * 0.0005f);
            // Red rises by 0.5 a frame while green and blue fall by 0.01; Color clamps values past
            // 0..1 when converted.
            colour += new Vector4(0.5f, -0.01f, -0.01f, 0.0f);

            ++life;
        }

        public override void SendToBeRendered()
        {
            // Drawn as a 0.001 by 0.001 quad facing the screen.
            Particle.polyRenderer.AddScreenAlignedPolygon(this.Position, 0.001f, 0.001f, this.Colour);
        }

        /// <summary>
        /// Factory Method returning correct emitter for this type of particle.
        /// In this example we have 1 emitter for 1 particle, but we may have many
        /// emitters for each particle type.  these can have different forces, and different
        /// positions applied to them.
        /// 
        /// The particle engine still works correctly with 3 emitters and 2 particle types, 
        /// provided the 2 particle types return different emitters through this method.
        /// If two types return the same emitter, it will all break.
        /// 
        /// The advantage of having 2 emitters for 1 particle type, is that we could pass
        /// the same partucle type to both emitters and have one particle have 2 forces applied
        /// to it.  This combination of forces could be adding their value 
        /// (which the particles allow) in a single emitter, or it could be spawned through
        /// two separate emitters, each transferring it from one world location to another neighbouring
        /// location.  Because the particle objects don't deal with position, those 2 emitters
        /// could be in separate locations - unlike the 1 particle type x 1 emitter scenario.
        /// </summary>
        /// <returns>Returns the correct emitter for "this" type of particle.</returns>
        protected override Emitter DefaultEmitter()
        { return DefaultEmitterForSimpleParticle; }


     }
}
