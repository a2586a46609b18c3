/*
 * Generic base for scene singleton modules: each closed type T keeps its own static instance, set
 * in Awake or by ForceInstance and cleared in OnDestroy. Start calls EnableModule when the
 * serialized flag is set, and EnableModule and DisableModule set the flag before running the
 * overridable hooks.
 */
using UnityEngine;

public abstract class ModuleBase<T> : MonoBehaviour, IModuleBase where T : MonoBehaviour, IModuleBase
{
    static T instance;
    [SerializeField]
    bool moduleEnabled;

    public static T Instance
    {
        get
        {
            // With nothing registered yet, the first T found in the scene registers itself through
            // ForceInstance; otherwise a warning is logged and null is returned.
            if (instance == null)
            {
                T _instance = FindObjectOfType<T>();
                if(_instance == null)
                {
                    Debug.LogWarning(typeof(T).ToString() + " object not found on scene!");
                }
                else
                {
                    _instance.ForceInstance();
                }
            }
            return instance;
        }
    }

    public bool IsModuleEnabled
    {
        get
        {
            return moduleEnabled;
        }
    }

    public void EnableModule()
    {
        moduleEnabled = true;
        OnModuleEnabled();
    }

    public void DisableModule()
    {
        moduleEnabled = false;
        OnModuleDisabled();
    }

    protected virtual void OnModuleEnabled()
    {
        
    }

    protected virtual void OnModuleDisabled()
    {

    }

    protected virtual void Awake()
    {
        instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        instance = null;
    }

    protected virtual void Start()
    {
        if (moduleEnabled)
        {
            EnableModule();
        }
    }

    public virtual void ForceInstance()
    {
        instance = this as T;
    }
}
