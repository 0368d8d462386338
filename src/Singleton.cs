using UnityEngine;

/// <summary>
/// 单例泛型类
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// 使用单例泛型类的实例
    /// </summary>
    public static T _Instance;

    /// <summary>
    /// The last instance to wake becomes _Instance. Overrides must call base.Awake.
    /// </summary>
    protected virtual void Awake()
    {
        _Instance = this as T;
    }
}
