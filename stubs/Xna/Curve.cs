// Stand-in for Microsoft XNA Framework 3.1: Curve, CurveKey, CurveKeyCollection, CurveLoopType and
// CurveTangent, with the members the game calls. Keys stay sorted by position; Evaluate holds the end
// values outside the keys (Constant loops) and uses Hermite interpolation with the keys' tangents.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum CurveLoopType { Constant }

    public enum CurveTangent { Flat }

    public class CurveKey
    {
        float position;
        public float Value;
        public float TangentIn;
        public float TangentOut;

        public CurveKey(float position, float value) { this.position = position; Value = value; }
        public float Position { get { return position; } }
    }

    public class CurveKeyCollection : IEnumerable<CurveKey>
    {
        List<CurveKey> keys = new List<CurveKey>();

        public int Count { get { return keys.Count; } }
        public CurveKey this[int index] { get { return keys[index]; } }

        public void Add(CurveKey item)
        {
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position) --i;
            keys.Insert(i, item);
        }
        public IEnumerator<CurveKey> GetEnumerator() { return keys.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return keys.GetEnumerator(); }
    }

    public class Curve
    {
        CurveKeyCollection keys = new CurveKeyCollection();

        public CurveKeyCollection Keys { get { return keys; } }
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }

        /// <summary>
        /// The argument is ignored and every key's tangents become zero, which matches XNA for
        /// CurveTangent.Flat, the only member this enum has; XNA computes other tangents for its
        /// Linear and Smooth types.
        /// </summary>
        public void ComputeTangents(CurveTangent tangentType)
        {
            foreach (CurveKey key in keys)
            {
                key.TangentIn = 0;
                key.TangentOut = 0;
            }
        }

        public float Evaluate(float position)
        {
            if (keys.Count == 0) return 0;
            CurveKey first = keys[0], last = keys[keys.Count - 1];
            if (position <= first.Position) return first.Value;
            if (position >= last.Position) return last.Value;
            int i = 1;
            while (keys[i].Position < position) ++i;
            CurveKey k0 = keys[i - 1], k1 = keys[i];
            float span = k1.Position - k0.Position;
            if (span == 0) return k0.Value;
            float t = (position - k0.Position) / span, t2 = t * t, t3 = t2 * t;
            return k0.Value * (2 * t3 - 3 * t2 + 1) + k1.Value * (-2 * t3 + 3 * t2)
                 + k0.TangentOut * (t3 - 2 * t2 + t) + k1.TangentIn * (t3 - t2);
        }
    }
}
