using UnityEngine;

namespace EVP
{
    /// <summary>
    /// Point used for mark generation.
    /// </summary>
    public class MarkPoint
    {
        public Vector3 pos = Vector3.zero; // position
        public Vector3 normal = Vector3.zero; // normal (direction)
        public Vector4 tangent = Vector4.zero;
        /// <summary>
        /// Nothing in this class clamps intensity; writers must keep it within 0 to 1.
        /// </summary>
        public float intensity; // distance from wheel + skid intensity based on slip. From 0.0f to 1.0f.
        public int lastIndex; // index in buffer.
        public Vector3 posl = Vector3.zero; // last left position
        public Vector3 posr = Vector3.zero; // last right position
    }

}
