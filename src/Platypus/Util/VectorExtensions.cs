using UnityEngine;

namespace JalvaNor.Platypus.Util
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Returns a copy of the vector with the given parts replaced; a null part is kept.
        /// </summary>
        public static Vector3 Set(this Vector3 vector, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3(x ?? vector.x, y ?? vector.y, z ?? vector.z);
        }
    }
}
