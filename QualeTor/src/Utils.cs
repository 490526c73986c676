/*
 * Defines small mutable value types that advance a number once per Update call, plus a class that
 * carries the render state for one primitive batch. BlendFloat steps toward a target at a fixed
 * rate and can report a smoothed value. CycleFloat steps between two bounds according to a
 * LoopType, and Counter counts integers upward and wraps. Because these are structs, each must be
 * updated through the variable or field that holds it; calling Update on a copy, such as one
 * returned by a property, leaves the original unchanged. PrimitiveRendererBatch defaults to
 * One/One additive blending with wrap addressing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace QualeTor
{
    /// <summary>
    /// Chooses what CycleFloat does on reaching its end: clamp there, jump back to start, or bounce
    /// between the bounds. Counter stores a value but its Update always wraps.
    /// </summary>
    public enum LoopType
    {
        StopAtEnd,
        Loop,
        ReverseAtEnd
    };

    /// <summary>
    /// Moves currentValue toward targetValue by a fixed step per Update and clamps on arrival;
    /// lastTargetValue keeps the previous target for SmoothedValue.
    /// </summary>
    public struct BlendFloat
    {
        public float currentValue;
        private float targetValue;
        private float increment;
        private float lastTargetValue;

        public float Value
        {
            get { return currentValue; }
        }
        
        /// <summary>
        /// Takes currentValue's progress between the previous and current targets, passes it
        /// through SmoothStepValidated and maps it back onto that range. When both targets are
        /// equal it returns the raw value.
        /// </summary>
        public float SmoothedValue
        {
            get
            {
                if (GeneralMathsHelpers.AreEqual(lastTargetValue, targetValue))
                {
                    return currentValue;
                }
                float newValue = lastTargetValue + ((targetValue - lastTargetValue) * 
                    GeneralMathsHelpers.SmoothStepValidated(lastTargetValue, targetValue, currentValue));
                return newValue;
            }
        }
        
        /// <summary>
        /// Starts at rest: target and previous target equal the start value and increment is zero,
        /// so Update changes nothing until a target is set.
        /// </summary>
        public BlendFloat(float currentVal)
        {
            currentValue = currentVal;
            targetValue = currentVal;
            increment = 0.0f;
            lastTargetValue = currentVal;
        }

        /// <summary>
        /// Derives the step from the remaining distance: going from 2 to 10 in 4 steps gives (10 -
        /// 2) / 4 = 2 per Update. An int second argument picks this overload, so 4 means four steps
        /// while 4f means a step of 4. Zero steps gives an infinite float step, which Update clamps
        /// to the target in one call.
        /// </summary>
        public void SetTargetValue(float target, int numberofStepsToTake)
        {
            SetTargetValue(target, ((target - currentValue) / numberofStepsToTake));
        }

        public void SetTargetValue(float target, float incrementDecrementAmount)
        {
            lastTargetValue = targetValue;
            targetValue = target;
            
            // Only the magnitude is kept; the sign comes from whether the target lies above or
            // below currentValue.
            float change = Math.Abs(incrementDecrementAmount);
            increment = currentValue <= targetValue ? change : -change;
        }

        public void HackSetTargetValue(float target, float incrementDecrementAmount)
        {
            // Unlike SetTargetValue, a new target is ignored while the value is still travelling
            // toward the current one.
            if (!AcceptNewTarget())
                return;

            lastTargetValue = targetValue;
            targetValue = target;

            float change = Math.Abs(incrementDecrementAmount);
            increment = currentValue <= targetValue ? change : -change;
        }

        /// <summary>
        /// Never overshoots: with current 8, target 10 and increment 3 the result is 10, not 11.
        /// Once the value equals the target, neither branch runs.
        /// </summary>
        public void Update()
        {
            if (currentValue < targetValue)
            {
                if(currentValue + increment > targetValue)
                {
                    currentValue = targetValue;
                }
                else
                {
                    currentValue += increment;
                }
                return;
            }
            if (currentValue > targetValue)
            {
                if (currentValue + increment < targetValue)
                {
                    currentValue = targetValue;
                }
                else
                {
                    currentValue += increment;
                }
            }
        }

        /// <summary>
        /// True once currentValue has reached or passed the target in the direction of travel,
        /// which the sign of increment gives.
        /// </summary>
        private bool AcceptNewTarget()
        {
            if(increment >= 0)
            {
                if (currentValue >= targetValue)
                    return true;
            }
            else
            {
                if (currentValue <= targetValue)
                    return true;
            }
            return false;
        }
    }

    /// Loops float value from specified start value to end, and back. Really useful generic
    /// fire-and-forget thing for time lerping or oscillations etc
    public struct CycleFloat
    {
        public float currentValue;
        private float startValue;
        private float endValue;
        private LoopType loopType;
        private float incrementValue;
        private float decrementValue;
        private bool reversing;

        /// <summary>
        /// Takes separate up and down steps, which only ReverseAtEnd tells apart, and allows a
        /// starting value other than start.
        /// </summary>
        public CycleFloat(float currentVal, float start, float end, float incr, float decr, LoopType loop)
        {
            currentValue = currentVal;
            startValue = start;
            endValue = end;
            incrementValue = incr;
            decrementValue = decr;
            loopType = loop;
            reversing = false;
        }

        /// <summary>
        /// Starts at the lower bound and uses one step size for both directions.
        /// </summary>
        public CycleFloat(float start, float end, float incrdecr, LoopType loop)
        {
            currentValue = start;
            startValue = start;
            endValue = end;
            incrementValue = incrdecr;
            decrementValue = incrdecr;
            loopType = loop;
            reversing = false;
        }

        /// <summary>
        /// Also clears reversing, so a bouncing value climbs again from start.
        /// </summary>
        public void ResetToLowerBound()
        {
            currentValue = startValue;
            reversing = false;
        }

        public void SetIncrementAmount(float incr)
        {
            incrementValue = incr;
        }

        public void SetDecrementAmount(float decr)
        {
            decrementValue = decr;
        }

        public void SetIncrementAndDecrementAmount(float incrdecr)
        {
            incrementValue = incrdecr;
            decrementValue = incrdecr;
        }

        public void SetIncrementAndDecrementAmount(float incr, float decr)
        {
            incrementValue = incr;
            decrementValue = decr;
        }

        /// <summary>
        /// Uses the given step for both directions in place of the stored amounts. StopAtEnd clamps
        /// at end and then stays there. Loop jumps straight to start, dropping any remainder: with
        /// start 0, end 1 and step 0.4 the values go 0.4, 0.8, 0, and end itself is never held.
        /// </summary>
        public void Update(float increment)
        {
            // Only the end bound is checked here, so a negative step can carry the value below
            // start without limit.
            if (loopType == LoopType.StopAtEnd)
            {
                currentValue += increment;
                if (currentValue >= endValue)
                {
                    currentValue = endValue;
                    reversing = false;
                }
                return;
            }

            if (loopType == LoopType.Loop)
            {
                currentValue += increment;
                if (currentValue >= endValue)
                {
                    currentValue = startValue;
                    reversing = false;
                }
                return;
            }

            // Bounces between the bounds: start 0, end 1 and step 0.4 give 0.4, 0.8, 1, 0.6, 0.2,
            // 0, 0.4, clamping at each bound and then turning.
            if (reversing) // ie, if going downwards
            {
                currentValue -= increment;
                if (currentValue <= startValue)
                {
                    currentValue = startValue;
                    reversing = false;
                }
            }
            else
            {
                currentValue += increment;
                if (currentValue >= endValue)
                {
                    currentValue = endValue;
                    reversing = true;
                }
            }
        }

        /// <summary>
        /// Same logic as Update(float), but it climbs by incrementValue and descends by
        /// decrementValue.
        /// </summary>
        public void Update()
        {
            if (loopType == LoopType.StopAtEnd)
            {
                currentValue += incrementValue;
                if (currentValue >= endValue)
                {
                    currentValue = endValue;
                    reversing = false;
                }
                return;
            }

            if (loopType == LoopType.Loop)
            {
                currentValue += incrementValue;
                if (currentValue >= endValue)
                {
                    currentValue = startValue;
                    reversing = false;
                }
                return;
            }

            if (reversing) // ie, if going downwards
            {
                currentValue -= decrementValue;
                if (currentValue <= startValue)
                {
                    currentValue = startValue;
                    reversing = false;
                }
            }
            else
            {
                currentValue += incrementValue;
                if (currentValue >= endValue)
                {
                    currentValue = endValue;
                    reversing = true;
                }
            }
        }
    }

    /// manages a simple value between lower and upper bounds on values.
    /// Can be stopped and started (eg for slideshows etc)
    public struct Counter
    {
        public int countValue;
        private int startValue;
        private int endValue;
        private LoopType loopType;
        private int incrementValue;
        private int decrementValue;
        private bool reversing;
        private bool isCounting;

        /// <summary>
        /// Always counts in steps of 1. isCounting is set false first so that Start decides whether
        /// counting begins.
        /// </summary>
        public Counter(bool startCounting, int currentVal, int start, int end)
        {
            countValue = currentVal;
            startValue = start;
            endValue = end;
            loopType = LoopType.Loop;
            incrementValue = 1;
            decrementValue = 1;
            reversing = false;
            isCounting = false;
            
            if (startCounting)
                Start();
        }

        /// overrides, sets everything to 0 apart from the end value
        public Counter(bool startCounting, int endValue)
            : this(startCounting, 0, 0, endValue)
        {
        }

        public bool IsCounting
        {
            get { return isCounting; }
        }

        public bool IsAtEnd()
        {
            return countValue == endValue;
        }

        public bool IsAtBeginning()
        {
            return countValue == startValue;
        }

        /// <summary>
        /// Counts inclusively: with start 0 and end 3 the value goes 1, 2, 3, 0, so end is held for
        /// one update before wrapping. loopType, decrementValue and reversing are not consulted
        /// here.
        /// </summary>
        public void Update()
        { 
            if (!isCounting)
                return;
            countValue += incrementValue;
            if (countValue > endValue)
            {
                countValue = startValue;
            }
        }

        public float GetPositionBetweenStartAndEnd()
        {
            // The difference is cast to float before dividing, so count 1 in 0..4 gives 0.25
            // rather than 0. When start equals end the float division yields NaN or infinity
            // instead of throwing.
            return (float)(countValue - startValue) / (endValue - startValue);
        }

        public void Start()
        {
            isCounting = true;
        }

        public void Pause()
        {
            isCounting = false;
        }

        /// <summary>
        /// Stops counting as well as rewinding, so Start must be called again to resume.
        /// </summary>
        public void Reset()
        {
            isCounting = false;
            countValue = startValue;
        }

        /// <summary>
        /// Acts only while the count equals end exactly; the next Update wraps it, so this must be
        /// called while end is showing.
        /// </summary>
        public void StopAndResetIfAtEnd()
        {
            if (IsAtEnd())
            {
                Reset();
            }
        }
    }
    
    /// <summary>
    /// Describes one render batch: primitive type, textures, sampler addressing, blend state, and
    /// the range of primitives it covers through startIndex and numPrimitives.
    /// </summary>
    public class PrimitiveRendererBatch
    {
        public PrimitiveRendererType type;
        public Texture2D texture2D;
        public Texture3D texture3D;
        public bool IsTextured;

        public TextureAddressMode SamplerState0AddressU;
        public TextureAddressMode SamplerState0AddressV;
        public Color SamplerState0BorderColour;

        public bool AlphaBlendEnable;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public BlendFunction BlendFunc;

        public int startIndex; // the starting index of the polys array in batch
        public int numPrimitives;

        public PrimitiveRendererBatch(PrimitiveRendererType primitiveType)
        {
            ResetToNewInstance(primitiveType);
        }

        public static PrimitiveRendererBatch CreateNewInstance()
        {
            return new PrimitiveRendererBatch(PrimitiveRendererType.Quadrilateral);
        }

        /// <summary>
        /// Restores every field, so a reused object keeps no state from earlier use: textured,
        /// One/One additive blend, wrap addressing on both axes, empty range.
        /// </summary>
        public void ResetToNewInstance(PrimitiveRendererType primitiveType)
        {
            type = primitiveType;
            texture2D = null;
            texture3D = null;
            IsTextured = true;

            AlphaBlendEnable = true;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.One;
            BlendFunc = BlendFunction.Add;

            startIndex = 0;
            numPrimitives = 0;

            SamplerState0AddressU = TextureAddressMode.Wrap;
            SamplerState0AddressV = TextureAddressMode.Wrap;
            SamplerState0BorderColour = Color.TransparentBlack;
        }

        /// <summary>
        /// Standard alpha blending: result = source × source alpha + destination × (1 − source
        /// alpha).
        /// </summary>
        public void SetStateTransparentBlend()
        {
            AlphaBlendEnable = true;
            SourceBlend = Blend.SourceAlpha;
            DestinationBlend = Blend.InverseSourceAlpha;
            BlendFunc = BlendFunction.Add;
        }

        /// <summary>
        /// Adds the alpha-weighted source onto the destination, which only brightens what is
        /// already drawn.
        /// </summary>
        public void SetStateAdditiveBlend()
        {
            AlphaBlendEnable = true;
            SourceBlend = Blend.SourceAlpha;
            DestinationBlend = Blend.One;
            BlendFunc = BlendFunction.Add;
        }

        /// <summary>
        /// ReverseSubtract computes destination − source × source alpha, which darkens what is
        /// already drawn.
        /// </summary>
        public void SetStateSubtractiveBlend()
        {
            AlphaBlendEnable = true;
            SourceBlend = Blend.SourceAlpha;
            DestinationBlend = Blend.One;
            BlendFunc = BlendFunction.ReverseSubtract;
        }
    }
}
