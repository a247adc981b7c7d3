/*
 * Gives each component type T one globally reachable instance: the Instance getter finds or
 * creates it, Awake records the newest instance and destroys an older one on another GameObject,
 * and OnDestroy and DestroyInstance clear the shared static field.
 */
using UnityEngine;

/// <summary>
/// MonoSingleTon for Unity
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T: Component
{
    #region Instance

    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                //  查找已有的实例
                instance = (T)FindObjectOfType(typeof(T));

                //  未找到则创建新的
                if (instance == null)
                {
                    // Only an object created here is kept across scene loads; one found by
                    // FindObjectOfType is not.
                    GameObject obj = new GameObject(typeof(T).Name);
                    obj.AddComponent<T>();
					DontDestroyOnLoad(obj);
                }
            }

            // For a created object, this is non-null only if adding T ran an Awake that stored it.
            return instance;
        }
    }

    #endregion

    /// <summary>
    /// 记录本实例，已有其他实例时销毁旧的
    /// </summary>
    private void Awake()
    {
        // The newest instance wins. Destroy is deferred, so the old object's OnDestroy runs after
        // the swap and sees a different GameObject, which leaves the new instance in place.
        if (instance != null && instance.gameObject != gameObject)
        {
            Destroy(instance.gameObject);
            instance = GetComponent<T>();
        }
        else if (instance == null)
        {
            instance = GetComponent<T>();
        }

    }

    private Transform mCacheTransform;

    public Transform mTransform
    {
        get
        {
            if (mCacheTransform == null)
            {
                mCacheTransform = transform;
            }

            return mCacheTransform;
        }
    }

    public static void DestroyInstance()
    {
        if(instance != null)
        {
            Destroy(instance.gameObject);
        }
        instance = null;
    }

    /// <summary>
    /// Setup this instance.
    /// </summary>
    public void Setup()
    {
        
    }

    //  校验有效性
    public static bool IsValidate()
    {
        return instance != null;
    }
    
    void OnDestroy()
    {
        if(instance != null && instance.gameObject == gameObject)
        {
            instance = null;
        }
    }

}
