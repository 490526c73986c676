/*
 * Smooths repeated Update inputs into Value: each call adds the input to momentum, clamps it to
 * ±10, removes 8% and divides by 10, so Value peaks at 0.92.
 */
using Microsoft.Xna.Framework;
using QualeTor;

namespace GameScreensAndMenus
{
    struct FighterControlSurface
    {
        public float Value;

        private float momentum;

        /// <param name="target">between -1 and 1, very quick</param>
        public float Update(float target)
        {
            return UpdateVersion4(target);
        }

        private float UpdateVersion4(float inputV)
        {
          momentum += inputV;
          momentum = GeneralMathsHelpers.Range(momentum, -10.0f, 10.0f);

          momentum -= momentum / 12.5f;
          Value = momentum / 10.0f;
          return Value;
        }
    }
}
