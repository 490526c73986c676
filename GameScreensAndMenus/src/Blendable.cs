/*
 * Maps a time value onto a clamped 0–1 blend fraction, then uses that fraction to interpolate
 * menu-item positions and colours. Blendable holds a period and the last time queried, and its
 * indexer stores the given time and returns the fraction. PositionAndColorBlend keeps one
 * Blendable plus a start and end position and colour, and lerps both with the same fraction.
 * GUIMenuItemPositionAndColorTransitions pairs two of these: one blends from an entry state to the
 * resting state, the other from the resting state to an exit state, and both share one timing
 * window.
 */
using QualeTor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace GameScreensAndMenus
{
    /// <summary>
    /// Supports interpolation, periods are 0-1. But you can shift the query
    /// periods.
    /// </summary>
    public struct Blendable
    {
        /// <summary>
        /// Time at which the blend fraction starts rising from 0; periodEnd is where it reaches 1.
        /// Values outside 0–1 are allowed and shift the window.
        /// </summary>
        public float periodStart;
        public float periodEnd;

        /// <summary>
        /// Last time supplied; the constructors and the indexer set it and BlendAmount reads it.
        /// </summary>
        public float time;

        public Blendable(float start, float end, float current)
        {
            periodStart = start;
            periodEnd = end;
            time = current;
        }
        /// <summary>
        /// Starts time at the period start, so BlendAmount is 0 until a later time is given.
        /// </summary>
        public Blendable(float start, float end) : this(start, end, start)
        { ;}

        public float BlendAmount
        {
            get
            {
                // Linear position of time within the period, e.g. start 0.2, end 0.6, time 0.5
                // gives 0.3 / 0.4 = 0.75. With equal start and end a later time divides to
                // +infinity and clamps to 1, and an earlier one clamps to 0.
                float blendAmount = (time - periodStart) /
                    (periodEnd - periodStart);

                    // Clamping keeps the result in 0–1, so times before the period yield 0 and
                    // times after it yield 1.
                    if (blendAmount > 1f)
                        blendAmount = 1f;
                    if (blendAmount < 0f)
                        blendAmount = 0f;
                
                return blendAmount;
            }
        }


        /// <summary>
        /// Getter with a side effect: it overwrites time before computing the fraction. Called on a
        /// class field the change persists, but called on a copied struct it does not.
        /// </summary>
        public float this[float t]
        {
            get
            {
                time = t;
                return BlendAmount;
            }
        }
    }
    class PositionAndColorBlend
    {
        
        /// <summary>
        /// Shared by the colour and position blends so both follow the same fraction for a given t;
        /// defaults to the 0–1 period.
        /// </summary>
        Blendable blendTiming;
        Vector2 startPosition;
        Vector2 endPosition;
        Vector4 startColour;
        Vector4 endColour;

        public PositionAndColorBlend()
        {
            blendTiming = new Blendable(0, 1);

            // The default blend keeps position fixed at zero and fades from mid grey to AliceBlue.
            SetBlendableValues(Vector2.Zero,
                Vector2.Zero, new Vector4(0.5f, 0.5f, 0.5f, 1f),
                Color.AliceBlue.ToVector4());
        }
        public PositionAndColorBlend(Vector2 startPos, Vector2 endPos,
            Vector4 startCol, Vector4 endCol)
        {
            blendTiming = new Blendable(0, 1);
            SetBlendableValues(startPos, endPos, startCol, endCol);
        }

        public void SetBlendableColourValues(
            Vector4 startCol, Vector4 endCol)
        {
            startColour = startCol;
            endColour = endCol;
        }
        public void SetBlendablePositionValues(
            Vector2 startPos, Vector2 endPos)
        {
            startPosition = startPos;
            endPosition = endPos;
        }
        public void SetBlendableValues(
            Vector2 startPos, Vector2 endPos,
            Vector4 startCol, Vector4 endCol)
        {
            startPosition = startPos;
            endPosition = endPos;

            startColour = startCol;
            endColour = endCol;
        }
        
        /// <summary>
        /// Only the period changes; the stored time is replaced on the next Get call anyway.
        /// </summary>
        public void SetTimingValues(float periodStart, float periodEnd)
        {
            blendTiming.periodStart = periodStart;
            blendTiming.periodEnd = periodEnd;
        }

        public Color GetBlendedColor(float t)
        {
            // blendTiming[t] both records t and returns the clamped fraction, which Lerp applies
            // to each RGBA component.
            Vector4 finalColour = Vector4.Lerp(startColour, endColour,
                blendTiming[t]);
            return new Color(finalColour);
        }
        public Vector2 GetBlendedPosition(float t)
        {
            Vector2 finalPosition = Vector2.Lerp(startPosition, endPosition,
                blendTiming[t]);
            return finalPosition;
        }

 
        
        
    }
    class GUIMenuItemPositionAndColorTransitions
    {
        /// <summary>
        /// Blends from the entry state into the resting state.
        /// </summary>
        PositionAndColorBlend transitionIn;
        /// <summary>
        /// Blends from the resting state out to the exit state.
        /// </summary>
        PositionAndColorBlend transitionOut;

        public GUIMenuItemPositionAndColorTransitions()
        {
            transitionIn = new PositionAndColorBlend();
            transitionOut = new PositionAndColorBlend();
        }

        /// <summary>
        /// Both directions use the same window, so callers tell in from out only by which Get
        /// method they call.
        /// </summary>
        public void SetTimingOfTransition(float start, float end)
        {
            transitionIn.SetTimingValues(start, end);
            transitionOut.SetTimingValues(start, end);
        }

        public void SetColours(Vector4 colour, Vector4 transitionInColour,
            Vector4 transitionOutColour)
        {
            // Argument order matters: the resting colour is the end of the in-transition but the
            // start of the out-transition.
            transitionIn.SetBlendableColourValues(transitionInColour, colour);
            transitionOut.SetBlendableColourValues(colour, transitionOutColour);

        }
        public void SetPositions(Vector2 position,
            Vector2 transitionInPosition,
            Vector2 transitionOutPosition)
        {
            transitionIn.SetBlendablePositionValues(transitionInPosition, position);
            transitionOut.SetBlendablePositionValues(position, transitionOutPosition);
        }
               
        public Color GetBlendInColour(float t)
        {
            return transitionIn.GetBlendedColor(t);
        }
       
        public Color GetBlendOutColour(float t)
        {
            return transitionOut.GetBlendedColor(t);
        }
        public Vector2 GetBlendInPosition(float t)
        {
            return transitionIn.GetBlendedPosition(t);
        }
        public Vector2 GetBlendOutPosition(float t)
        {
            return transitionOut.GetBlendedPosition(t);
        }
    }
}
