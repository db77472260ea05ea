using UnityEngine;

/// <summary>
/// A component of which one instance lives for the whole run: the first one awake becomes the
/// instance and is kept across scene loads; a later copy (say, from a scene loaded again) removes
/// itself. Asking for the instance when none exists creates one on a new GameObject.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T>
{
    protected static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                // Awake of the added component sets _instance.
                _instance = FindObjectOfType<T>();
                if (_instance == null) new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Runs once, in Awake of the instance that is kept.
    /// </summary>
    protected virtual void DoAwake()
    {
    }

    /// <summary>
    /// Runs once, when the kept instance is destroyed.
    /// </summary>
    protected virtual void DoDestroy()
    {
    }

    /// <summary>
    /// Destroys the instance at the end of the frame, with its GameObject or only the component.
    /// </summary>
    public void Release(bool destroyGameObject)
    {
        if (destroyGameObject) Destroy(gameObject);
        else Destroy(this);
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }
        _instance = (T)this;
        DontDestroyOnLoad(gameObject);
        DoAwake();
    }

    void OnDestroy()
    {
        // A removed copy never became the instance and has nothing to undo.
        if (_instance != this) return;
        _instance = null;
        DoDestroy();
    }
}
