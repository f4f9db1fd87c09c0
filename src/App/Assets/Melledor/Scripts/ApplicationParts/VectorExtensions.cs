/*
 * Extension methods convert between Unity's Vector2 and Vector3 and the Vector2F and Vector3F
 * types. Each one copies the components field by field, in both directions.
 */
using Assets.LanraRa.Utilities;
using UnityEngine;

public static class VectorExtensions
{
    public static Vector2F ToVector2F(this Vector2 vector2)
    {
        return new Vector2F(vector2.x, vector2.y);
    }

    public static Vector3F ToVector3F(this Vector3 vector3)
    {
        return new Vector3F(vector3.x, vector3.y, vector3.z);
    }

    public static Vector2 ToVector2(this Vector2F v)
    {
        return new Vector2(v.X, v.Y);
    }

    public static Vector3 ToVector3(this Vector3F v)
    {
        return new Vector3(v.X, v.Y, v.Z);
    }
}
