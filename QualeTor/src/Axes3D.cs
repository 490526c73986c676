using Microsoft.Xna.Framework;

namespace QualeTor
{
    /// <summary>
    /// The class form of Axes3DStruct: a position and X/Y/Z axes held in one Matrix (rows 1-3 are
    /// the axes, the translation is the position). Objects share and change it by reference.
    /// </summary>
    public class Axes3D
    {
        private Axes3DStruct axes;

        public Axes3D()
        {
            axes = Axes3DStruct.IdentityMatrix();
        }

        public void SetPosition(float xx, float yy, float zz) { axes.SetPosition(xx, yy, zz); }
        public void SetPosition(ref Vector3 pos) { axes.SetPosition(ref pos); }
        public void SetAxes(ref Matrix mat) { axes.SetAxes(ref mat); }
        public void SetAxes(Axes3DStruct ax) { axes.SetAxes(ax); }
        public void SetAxes(ref Vector3 pos, ref Vector3 xaxis, ref Vector3 yaxis, ref Vector3 zaxis) { axes.SetAxes(ref pos, ref xaxis, ref yaxis, ref zaxis); }

        /// <summary>
        /// Keeps the position and points the +Z axis along dir (normalised).
        /// </summary>
        public void SetDirection(Vector3 dir) { axes.HACK_SetDirection_KeepPos(dir); }

        public void RotateAroundLocalXAxis(float rotx) { axes.RotateAroundLocalXAxis(rotx); }
        public void RotateAroundLocalYAxis(float roty) { axes.RotateAroundLocalYAxis(roty); }
        public void RotateAroundLocalZAxis(float rotz) { axes.RotateAroundLocalZAxis(rotz); }
        public void RotateAroundWorldXAxis(float rotx) { axes.RotateAroundWorldXAxis(rotx); }
        public void RotateAroundWorldYAxis(float roty) { axes.RotateAroundWorldYAxis(roty); }
        public void RotateAroundWorldZAxis(float rotz) { axes.RotateAroundWorldZAxis(rotz); }

        public void MoveInLocalAxes(float xx, float yy, float zz) { axes.MoveInLocalAxes(xx, yy, zz); }
        public void MoveInLocalAxes(ref Vector3 pos) { axes.MoveInLocalAxes(ref pos); }
        public void MoveInWorldAxes(float xx, float yy, float zz) { axes.MoveInWorldAxes(xx, yy, zz); }
        public void MoveInWorldAxes(ref Vector3 pos) { axes.MoveInWorldAxes(ref pos); }

        public void TransformBy(ref Axes3D other) { axes.TransformBy(ref other); }

        public Matrix GetAxes() { return axes.GetAxes(); }
        public Matrix GetRotation() { return axes.GetRotation(); }
        public Vector3 GetPosition() { return axes.GetPosition(); }
        public void GetPosition(out Vector3 pos) { pos = axes.GetPosition(); }
        public Vector3 GetYAxis() { return axes.GetYAxis(); }
        public Vector3 GetZAxis() { return axes.GetZAxis(); }

        /// <summary>
        /// The -Z axis, the way the object faces (XNA's Forward).
        /// </summary>
        public Vector3 GetZAxisReversed() { return axes.GetZAxis() * -1.0f; }
        public void GetZAxisReversed(out Vector3 dir) { dir = axes.GetZAxis() * -1.0f; }

        /// <summary>
        /// A point given in this frame's local axes, in world space; the inverse of
        /// Axes3DStruct.PointInLocalCoords.
        /// </summary>
        public Vector3 ConvertToWorldCoordinates(Vector3 localPoint) { return Vector3.Transform(localPoint, axes.GetAxes()); }

        public Matrix GetViewMatrixFromAxes() { return axes.GetViewMatrixFromAxes(); }
        public void Reset() { axes.Reset(); }
    }
}
