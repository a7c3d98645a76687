using UnityEngine;

/// <summary>
/// 统一的Mono单例基类
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance;
    /// <summary>
    /// Once the singleton instance is destroyed this stays true for the rest of the run, so Instance
    /// returns null from then on, even during shutdown.
    /// </summary>
    private static bool s_IsDestroyed = false;

    /// <summary>
    /// 获取实例
    /// </summary>
    public static T Instance
    {
        get
        {
            // 当对象被销毁后, 直接退出
            if (s_IsDestroyed) { return null; }

            // 如果当前实例为空
            if (s_Instance == null)
            {
                // 从当前场景中获取已经存在的实例
                s_Instance = FindObjectOfType( typeof( T ) ) as T;
                if (s_Instance == null)
                {
                    // 创建一个新的实例
                    GameObject singletonObj = new GameObject( typeof( T ).Name );

                    s_Instance = singletonObj.AddComponent( typeof( T ) ) as T;
                }

                //保证这个实例在场景转换中不会销毁，找到的和新建的都一样。
                DontDestroyOnLoad(s_Instance.gameObject);
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// 当该实例销毁时
    /// </summary>
    protected virtual void OnDestroy()
    {
        // 只有单例本身被销毁时才清空实例; 另一个实例被销毁时单例不受影响
        if ( s_Instance != this ) { return; }

        // 清空实例
        s_Instance = null;
        s_IsDestroyed = true;
    }

    /// <summary>
    /// 当前物体是否活着
    /// </summary>
    public bool IsLive()
    {
        return !s_IsDestroyed;
    }
}
