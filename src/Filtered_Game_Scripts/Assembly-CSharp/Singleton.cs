using UnityEngine;

/// <summary>
/// The game's MonoBehaviour singleton (e.g. <c>Singleton&lt;LocalizationMLS&gt;.Instance</c>, or <c>LocalizationMLS.Instance</c>
/// for a class that derives from it): Instance finds the one live component of type T, or creates it on a new GameObject
/// that survives scene loads. Once the application quits (<see cref="IsQuitting"/>) Instance answers null, so that
/// components destroyed during shutdown don't create it anew.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static readonly object _lock = new object();

    public static bool IsQuitting { get; private set; }

    public static T Instance
    {
        get
        {
            if (IsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();

                    if (_instance == null)
                    {
                        var singleton = new GameObject("(singleton) " + typeof(T).Name);
                        _instance = singleton.AddComponent<T>();
                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }

    protected virtual void OnApplicationQuit()
    {
        IsQuitting = true;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(_instance, this))
        {
            _instance = null;
        }
    }
}
