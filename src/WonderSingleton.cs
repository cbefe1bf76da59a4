using UnityEngine;

public class WonderSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    /// <summary>
    /// The registered instance, else one found in the scene; null when there is none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
