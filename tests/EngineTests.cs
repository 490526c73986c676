/*
 * Calls engine classes in this process rather than running a program. It checks Axes3D's
 * conversions between local and world coordinates, EmitterManager's handling of permanent and
 * pooled emitters, GenerateRandom's seeding and ranges, and SmoothStep at its edges. The two probe
 * classes subclass Particle and Emitter only to count how often the engine calls their overrides.
 * EmitterManager and GenerateRandom are reached only through static members.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using QualeTor;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        [Fact]
        public void Axes3DConvertsALocalPointToWorldAndBackAndReversesZ()
        {
            Axes3D axes = new Axes3D();
            axes.SetPosition(0.5f, 0.25f, 0.75f);
            axes.RotateAroundLocalYAxis(MathHelper.PiOver4);
            axes.RotateAroundLocalXAxis(0.3f);

            Vector3 local = new Vector3(0.006f, -0.005f, 0.02f);
            Vector3 world = axes.ConvertToWorldCoordinates(local);
            // An Axes3DStruct built from the same axes undoes the conversion, so the round trip
            // must give back the local point to five decimal places.
            Vector3 back = new Axes3DStruct(axes).PointInLocalCoords(world);

            Assert.Equal(local.X, back.X, 5);
            Assert.Equal(local.Y, back.Y, 5);
            Assert.Equal(local.Z, back.Z, 5);
            // A point 0.02 along local Z lands 0.02 times the Z axis away from the position,
            // checked here on the z component.
            Assert.Equal(axes.GetPosition().Z + 0.02f * axes.GetZAxis().Z, axes.ConvertToWorldCoordinates(new Vector3(0, 0, 0.02f)).Z, 5);

            Vector3 reversed;
            axes.GetZAxisReversed(out reversed);
            // Both forms of the reversed Z axis must equal the negated Z axis, and
            // GetAxes().Forward must give that same vector.
            Assert.Equal(axes.GetZAxis() * -1.0f, reversed);
            Assert.Equal(axes.GetAxes().Forward, axes.GetZAxisReversed());

            // Direction (1, 0, 1) is normalised into the Z axis, so its x becomes 1/√2 ≈ 0.7071,
            // and setting it must leave the position as it was.
            axes.SetDirection(new Vector3(1, 0, 1));
            Assert.Equal(0.7071f, axes.GetZAxis().X, 3);
            Assert.Equal(new Vector3(0.5f, 0.25f, 0.75f), axes.GetPosition());
        }

        class ProbeParticle : Particle
        {
            internal Emitter home;
            internal int returned;
            public override Vector3 Position { get { return Vector3.Zero; } }
            public override Color Colour { get { return Color.White; } }
            public override void SendToBeRendered() { }
            /// <summary>
            /// Names the emitter that AddParticle gives the particle to, so p1 ends up in
            /// permanent.
            /// </summary>
            protected override Emitter DefaultEmitter() { return home; }
            public override void ReturnParticleTo_Dispenser() { returned++; }
        }

        class ProbeEmitter : Emitter
        {
            bool permanent;
            internal int sentToRenderer, returnedToDispenser;
            internal ProbeEmitter(bool permanent) { this.permanent = permanent; }
            public override bool IsPermanentType { get { return permanent; } }
            public override void SendToRenderer(PrimitiveRenderer polygonRenderer) { sentToRenderer++; }
            public override void ReturnEmitterToDispenser() { returnedToDispenser++; }
            /// <summary>
            /// Exposes the protected particles list, so the test can count what the manager handed
            /// this emitter.
            /// </summary>
            internal int Count { get { return particles.Count; } }
            internal void Expire() { SetToBeDeleted(); }
        }

        [Fact]
        public void EmitterManagerResetKeepsPermanentEmittersAndUpdateDropsExpiredOnes()
        {
            ProbeEmitter permanent = new ProbeEmitter(true), pooled = new ProbeEmitter(false), expiring = new ProbeEmitter(false);
            EmitterManager.AddEmitter(permanent);
            EmitterManager.AddEmitter(pooled);
            EmitterManager.AddEmitter(expiring);
            ProbeParticle p1 = new ProbeParticle { home = permanent }, p2 = new ProbeParticle { home = pooled };
            EmitterManager.AddParticle(p1);
            EmitterManager.AddParticle(p2);
            Assert.Equal(1, permanent.Count);

            // expiring is marked for deletion, so Update returns it to its dispenser once. Reset
            // then empties permanent and returns both particles, returns pooled to its dispenser
            // and keeps only permanent to render. SendToRenderer with a null renderer shows that,
            // since the probe ignores the renderer.
            expiring.Expire();
            EmitterManager.Update();
            Assert.Equal(1, expiring.returnedToDispenser);
            EmitterManager.Reset();
            EmitterManager.SendToRenderer(null);

            Assert.Equal(0, permanent.Count);
            Assert.Equal(0, pooled.Count);
            Assert.Equal(1, p1.returned);
            Assert.Equal(1, p2.returned);
            Assert.Equal(1, permanent.sentToRenderer);
            Assert.Equal(0, pooled.sentToRenderer);
            Assert.Equal(0, expiring.sentToRenderer);
            Assert.Equal(0, permanent.returnedToDispenser);
            Assert.Equal(1, pooled.returnedToDispenser);
        }

        [Fact]
        public void GenerateRandomRepeatsAfterTheSameSeedAndStaysInRange()
        {
            GenerateRandom.SetSeed(42);
            float first = GenerateRandom.Float();
            int second = GenerateRandom.Integer(300, 400);
            // Seeding again with 42 must replay the same Float and Integer values in the same
            // order.
            GenerateRandom.SetSeed(42);
            Assert.Equal(first, GenerateRandom.Float());
            Assert.Equal(second, GenerateRandom.Integer(300, 400));

            // Integer(300, 400) must stay within 300 to 399, while IntegerPositiveOrNegative(6) is
            // allowed -6 to 6 inclusive. The 2000 rounds give a rare out-of-range value a chance
            // to show.
            for (int i = 0; i < 2000; i++)
            {
                int n = GenerateRandom.Integer(300, 400);
                Assert.InRange(n, 300, 399);
                Assert.InRange(GenerateRandom.IntegerPositiveOrNegative(6), -6, 6);
                Assert.InRange(GenerateRandom.Float(-0.02f, 0.02f), -0.02f, 0.02f);
                Assert.InRange(GenerateRandom.FloatPositiveOrNegative(0.01f), -0.01f, 0.01f);
                Assert.InRange(GenerateRandom.DirectionVector().Length(), 0.999f, 1.001f);
                Vector4 colour = GenerateRandom.Vec4OpaqueColour();
                // An opaque colour must have W of exactly 1, whatever its other channels.
                Assert.Equal(1, colour.W);
                Assert.InRange(GenerateRandom.Vec4PositiveToNegative(2f).X, -2f, 2f);
            }
        }

        [Fact]
        public void SmoothStepIsZeroAndOneAtItsEdges()
        {
            // With edges 1.0 and 1.5, any x at or below the lower edge gives 0, at or above the
            // upper edge gives 1, and the midpoint 1.25 gives 0.5.
            Assert.Equal(0f, GeneralMathsHelpers.SmoothStep(1.0f, 1.5f, 0.2f));
            Assert.Equal(0f, GeneralMathsHelpers.SmoothStep(1.0f, 1.5f, 1.0f));
            Assert.Equal(0.5f, GeneralMathsHelpers.SmoothStep(1.0f, 1.5f, 1.25f));
            Assert.Equal(1f, GeneralMathsHelpers.SmoothStep(1.0f, 1.5f, 1.5f));
            Assert.Equal(1f, GeneralMathsHelpers.SmoothStep(1.0f, 1.5f, 9f));
            // With the edges given high then low, the validated form still gives 0 at the first
            // edge (10) and 1 at the second (2).
            Assert.Equal(0f, GeneralMathsHelpers.SmoothStepValidated(10f, 2f, 10f));
            Assert.Equal(1f, GeneralMathsHelpers.SmoothStepValidated(10f, 2f, 2f));
        }
    }
}
