/*
 * Shooting module that broadcasts its LayersToEnable mask through a static event when enabled and
 * raises a second static event when disabled. Skills change the mask through the setter.
 */
using UnityEngine;

public class ShootingModule : ModuleBase<ShootingModule>
{
    public static System.Action<LayerMask> OnModuleEnabledAction;
    public static System.Action OnModuleDisabledAction;

    [SerializeField]
    private LayerMask layersToEnable;
    public LayerMask LayersToEnable
    {
        get
        {
            return layersToEnable;
        }

        set
        {
            layersToEnable = value;
        }
    }

    protected override void OnModuleEnabled()
    {
        // Listeners receive the mask as it is at enable time, so a change made after enabling does
        // not reach them until the next enable.
        if (OnModuleEnabledAction != null)
            OnModuleEnabledAction(LayersToEnable);

        base.OnModuleEnabled();
    }

    protected override void OnModuleDisabled()
    {
        if (OnModuleDisabledAction != null)
            OnModuleDisabledAction();

        base.OnModuleDisabled();
    }

}
