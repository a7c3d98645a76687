using UnityEngine;

/// <summary>
/// 统一的Mono单例基类
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_Instance;
    /// <summary>
    /// Once any instance is destroyed this stays true for the rest of the run, so Instance returns
    /// null from then on, even during shutdown.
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
                // Only an instance created here is kept across scene loads. One found in the scene
                // is not marked DontDestroyOnLoad.
                if (s_Instance == null)
                {
                    // 创建一个新的实例
                    GameObject singletonObj = new GameObject( typeof( T ).Name );

                    //保证这个实例在场景转换中不会销毁。
                    DontDestroyOnLoad(singletonObj);

                    s_Instance = singletonObj.AddComponent( typeof( T ) ) as T;
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// 当该实例销毁时
    /// </summary>
    protected virtual void OnDestroy()
    {
        // 当前实例不为空则摧毁实例
        if ( s_Instance ) { Destroy(s_Instance); }

        // 清空实例
        s_Instance = null;
        s_IsDestroyed = true;
    }

    /// <summary>
    /// 当前物体是否活着
    /// </summary>
    public bool IsLive()
    {
        return s_IsDestroyed;
    }
}
