using UnityEngine;

/// <summary>
/// A component of which one instance is wanted in the scene: Instance is the one in the scene, or
/// a new one on a new GameObject when there is none. Unlike GlobalSingletonBehaviour it goes with
/// its scene.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }
}
