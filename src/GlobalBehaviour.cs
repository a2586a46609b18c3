using UnityEngine;

/// <summary>
/// Base of the game-wide singletons. Instance is the object that woke first, or the one found in
/// the loaded scenes; when none exists one is created, so a global is always there.
/// </summary>
public abstract class GlobalBehaviour<T> : MonoBehaviour where T : Component, IGlobal
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                T found = FindObjectOfType<T>();

                if (found == null)
                {
                    Debug.Log(typeof(T).Name + " not found on scene, created.");
                    found = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                instance = found;
                instance.Inited = true;
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        InitInstance();
    }

    /// <summary>
    /// Registers this object as the instance unless another live one already is.
    /// </summary>
    public void InitInstance()
    {
        T self = this as T;

        if (instance != null && instance != self)
        {
            Debug.LogWarning("Second " + typeof(T).Name + " ignored, the first one stays global.");
            return;
        }

        instance = self;
        instance.Inited = true;
    }
}
