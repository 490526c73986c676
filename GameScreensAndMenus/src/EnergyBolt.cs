/*
 * Moves pooled projectiles through a unit cube and leaves a fading trail of particles behind each
 * step. EnergyBoltManager creates a fixed number of EnergyBolt objects up front and moves their
 * list nodes between an inactive list and an active list. Firing takes an inactive node,
 * reinitialises its bolt and puts it on the active list. The per-frame update advances every
 * active bolt and returns dead ones to the reserve. EnergyBolt.Update checks bounds and age, steps
 * along the local Z axis and passes the segment just crossed to CalculateParticleEmissions, which
 * takes pooled EnergyBoltParticles and registers them with EmitterManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualeTor;
using GameScreensAndMenus.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameScreensAndMenus
{
    class EnergyBolt
    {
        public const float MaxSpeed = 0.15625f;

        Axes3D axes;
        /// <summary>
        /// Counts the Update calls since the last Initialise; it drives both the age limit and the
        /// skipped first move.
        /// </summary>
        int life = 0;
        public float Speed;
        EnergyBoltSide firedFrom = EnergyBoltSide.Left;

        /// <summary>
        /// Set by Update when the bolt leaves the cube or ages out. The manager polls it to recycle
        /// the bolt, and Initialise clears it.
        /// </summary>
        public bool hasJustDied;

        public EnergyBolt()
        {
            axes = new Axes3D();
            // The default bolt sits at the origin, which lies on the cube boundary, so an Update
            // before reinitialising marks it dead at once.
            Initialise(Vector3.Zero, Vector3.UnitZ);
            firedFrom = EnergyBoltSide.Left;
        }

        public void Initialise(Axes3DStruct positionAndDirection,
            EnergyBoltSide sideFiredFrom)
        {
            // The copied frame is rotated by pi about its local Y axis before use; the Vector3
            // overloads set position and direction without this turn.
            axes.SetAxes(positionAndDirection);
            axes.RotateAroundLocalYAxis(MathHelper.Pi);
                
            life = 0;
            Speed = 0.01f;
            Speed = EnergyBolt.MaxSpeed;
            hasJustDied = false;
        }

        public void Initialise(Vector3 position, Vector3 direction)
        {
            Initialise(ref position, ref direction);
        }
        public void Initialise(ref Vector3 position, ref Vector3 direction)
        {
            axes.SetPosition(ref position);
            axes.SetDirection(direction);
            life = 0;
            Speed = 0.01f;
            Speed = EnergyBolt.MaxSpeed;
            hasJustDied = false;
        }

        public Vector3 GetPosition()
        {
            return axes.GetPosition();
        }
        public void GetPosition(out Vector3 pos)
        {
            axes.GetPosition(out pos);
        }

        public Vector3 GetDirection()
        {
            return axes.GetZAxisReversed();
        }
        public void GetDirection(out Vector3 dir)
        {
            axes.GetZAxisReversed(out dir);
        }

        public void Update()
        {
            life++;

            Vector3 lastPos = axes.GetPosition();
            Vector3 pos = lastPos;

            // The bolt dies if it is outside the open unit cube on any axis, including exactly on
            // a face, or on its 1025th update. It does not move in the frame it dies.
            if (pos.X <= 0 || pos.X >= 1 || pos.Y <= 0 || pos.Y >= 1 ||
                pos.Z <= 0 || pos.Z >= 1)
                hasJustDied = true;
            else if (life > 1024)
                hasJustDied = true;else
            {
            

            Speed = 0.049999997f;
            // life is 1 on the first update after Initialise, so a freshly fired bolt stays at its
            // launch point for one frame.
            if (life != 1)
            {                               
                axes.MoveInLocalAxes(0, 0, Speed);
                        // Passes the positions from before and after the step, so the trail fills
                        // the gap just crossed.
                        CalculateParticleEmissions(lastPos, axes.GetPosition(),
                            Speed, axes.GetZAxis());
            }
            }
        }

        private void CalculateParticleEmissions(Vector3 lastPos, Vector3 curPos,
            float movement, Vector3 direction)
        {
Vector3 sub = curPos - lastPos;
// Steps with squared length up to 0.001 emit nothing. At the 0.05 speed set in Update the squared
// length is 0.0025, so every moving frame emits.
if (sub.LengthSquared() > 0.001f)
	sub.Normalize();
else
{
	sub = Vector3.Zero;
	return;
}

int numberOfParticlesPerBolt = 6;
// With movement 0.05 each segment is about 0.00833, placing the six particles at 0, 1/6 … 5/6 of
// the step from lastPos.
float lengthOfEachSegment = movement / numberOfParticlesPerBolt;
int j = 1;
float alpha = 1.0f;
float alphaDecayDistance = 0.23f;
float alphaDecayStep = alphaDecayDistance /
    numberOfParticlesPerBolt;

            for (int i=0; i<numberOfParticlesPerBolt;i++)
            {
                int count_i = numberOfParticlesPerBolt - 1 - i;
                int index_i = i;     

                EnergyBoltParticle particle =
                    
                    EnergyBoltParticle.GetItemFromDispenser();
                particle.RandomiseValues();
                particle.position = lastPos + sub * lengthOfEachSegment * index_i;
                particle.direction = sub;
                // count_i runs from 5 down to 0 with a step of 0.23 / 6 ≈ 0.0383. The particle at
                // lastPos gets alpha ≈ 0.81 and the one nearest the new position gets 1.
                float alph = alpha -  count_i * alphaDecayStep;
                particle.colour = new Vector4(1f, 0.22745098f, 0.9529412f, alph);
                
                // Each particle takes the whole 0.23 as its per-frame decay, not the per-particle
                // step.
                particle.alphaDecayPerFrame = alphaDecayDistance;
                particle.initialPosition = particle.position;
                particle.size = 0.0044f;

                EmitterManager.AddParticle(particle);
                j ^= 1;
            }
        }



    }
    class EnergyBoltManager
    {

        public LinkedList<EnergyBolt> activeEnergyBolts;

        /// <summary>
        /// Reserve of unused bolts. Nodes are only moved after construction, never created, so the
        /// two lists together keep the constructor's count.
        /// </summary>
        LinkedList<EnergyBolt> inactiveEnergyBolts;

        public EnergyBoltManager(int maximumNumberOfEnergyBolts)
        {
            inactiveEnergyBolts = new LinkedList<EnergyBolt>();
            activeEnergyBolts = new LinkedList<EnergyBolt>();
            for (int i = 0; i < maximumNumberOfEnergyBolts; i++)
            {
                inactiveEnergyBolts.AddLast(new EnergyBolt());
            }
        }

        /// <summary>
        /// Adds energy bolt.
        /// </summary>
        public void FireEnergyBolt(Axes3DStruct positionAndDirection,
            EnergyBoltSide sideFiredFrom)
        {
            // Firing with an exhausted pool silently does nothing.
            if (inactiveEnergyBolts.Count <= 0)
			    return;
		    // Taking the last node and re-adding the same LinkedListNode to the other list means
		    // firing allocates nothing.
		    LinkedListNode<EnergyBolt> newNode = inactiveEnergyBolts.Last;
		    if (newNode == null)
			    return;

		    inactiveEnergyBolts.RemoveLast();

		    newNode.Value.Initialise(positionAndDirection,
                sideFiredFrom);
		
		    activeEnergyBolts.AddFirst(newNode);
        }
        public void FireEnergyBolt(ref Vector3 pos, ref Vector3 dir)
        {
            if (inactiveEnergyBolts.Count <= 0)
			    return;
		    LinkedListNode<EnergyBolt> newNode = inactiveEnergyBolts.Last;
		    if (newNode == null)
			    return;

		    inactiveEnergyBolts.RemoveLast();
		    newNode.Value.Initialise(ref pos, ref dir);		
		    activeEnergyBolts.AddFirst(newNode);
        }

        /// <summary>
        /// Remove an energy bolt from active energy bolts.
        /// </summary>
        /// <param name="energyBolt">The energy bolt to remove</param>
        public void RemoveEnergyBolt(EnergyBolt energyBolt)
        {
            // Find is a linear search; a bolt not in the active list gives null and the call does
            // nothing.
            RemoveEnergyBolt(activeEnergyBolts.Find(energyBolt));
        }
        /// <summary>
        /// The node must belong to activeEnergyBolts; LinkedList.Remove throws
        /// InvalidOperationException for a node from another list.
        /// </summary>
        public void RemoveEnergyBolt(LinkedListNode<EnergyBolt> energyBoltListNode)
        {
		    if (energyBoltListNode == null)
			    return;

		    activeEnergyBolts.Remove(energyBoltListNode);
		    inactiveEnergyBolts.AddLast(energyBoltListNode);
        }
	    
	    public void UpdateEnergyBoltPositions()
	    {
		    LinkedListNode<EnergyBolt> cur = activeEnergyBolts.First;
		    LinkedListNode<EnergyBolt> next;
		    while (cur != null)
		    {
			    // next is read before Update and removal, because moving cur to the inactive list
			    // changes its Next.
			    next = cur.Next;
                cur.Value.Update();
                if (cur.Value.hasJustDied)
                    RemoveEnergyBolt(cur);
		    cur = next;
		    }	
	    }
	    
	    /// <summary>
	    /// Returns every active bolt to the reserve without touching the bolts' own state; they are
	    /// reinitialised when fired again.
	    /// </summary>
	    public void Reset()
	    {
		    LinkedListNode<EnergyBolt> cur = activeEnergyBolts.First;
		    LinkedListNode<EnergyBolt> next;
		    
		    while (cur != null)
		    {
			    next = cur.Next;
			    RemoveEnergyBolt(cur);
			    cur = next;
		    }	
	    }

    }

}
