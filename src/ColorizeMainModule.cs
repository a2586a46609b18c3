/*
 * Scene singleton module that invokes the static OnModuleEnabledAction, if anything subscribed,
 * before running the base enable hook.
 */
using UnityEngine;
using System;

public class ColorizeMainModule : ModuleBase<ColorizeMainModule> {

    public static Action OnModuleEnabledAction;
    public static Action OnModuleDisabledAction;

    protected override void OnModuleEnabled()
    {
        if (OnModuleEnabledAction != null)
        {
            OnModuleEnabledAction();
        }
        base.OnModuleEnabled();
    }
}
