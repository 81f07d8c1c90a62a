using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// A copy of the vector with its y replaced.
    /// </summary>
    public static Vector3 withY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }
}
