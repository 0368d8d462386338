/*
 * Extension helpers that fetch a component on a child by path and pack a transform's 2D data into
 * bytes, which ReadVector2 reads back pair by pair.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 扩展类(包含扩展方法)
/// </summary>
public static class Handel
{
    /// <summary>
    /// Transform扩展，通过路径查找下级物体的组建
    /// </summary>
    public static T GetComponentInChild<T>(this Transform trf, string childPath)
    {
        return trf.Find(childPath).GetComponent<T>();
    }
    public static byte[] GetBytes(this Transform trf)
    {
        // localPosition converts implicitly to Vector2, dropping z; the result is position x and
        // y, z rotation, then scale x and y: five floats, 20 bytes, in machine byte order.
        byte[] data = GetBytes(trf.localPosition);
        data = Tools._ArrayJoint(data, System.BitConverter.GetBytes(trf.localRotation.eulerAngles.z));
        data = Tools._ArrayJoint(data, GetBytes(trf.localScale));
        return data;
    }

    public static byte[] GetBytes(this Vector2 v)
    {
        return Tools._ArrayJoint(System.BitConverter.GetBytes(v.x), System.BitConverter.GetBytes(v.y));
    }

    public static Vector2 ReadVector2(this BinaryReader br)
    {
        return new Vector2(br.ReadSingle(), br.ReadSingle());
    }

}
