/*
 * Skill asset that adds or removes one named layer from the shooting module's LayersToEnable mask,
 * which the module broadcasts when it is enabled. With no module instance, both calls do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HitSkill", menuName = "Skills/Hit")]
public class HitSkill : Skill
{
    [SerializeField]
    private string hitLayer;

    protected override void LockSkill()
    {
        
        // LayerMask is a value type, so the changed mask has to be stored back through the setter.
        if (ModuleBase<ShootingModule>.Instance)
            ModuleBase<ShootingModule>.Instance.LayersToEnable = ModuleBase<ShootingModule>.Instance.LayersToEnable.DisableLayer(LayerMask.NameToLayer(hitLayer));
    }

    protected override void UnlockSkill()
    {
        if (ModuleBase<ShootingModule>.Instance)
            ModuleBase<ShootingModule>.Instance.LayersToEnable = ModuleBase<ShootingModule>.Instance.LayersToEnable.EnableLayer(LayerMask.NameToLayer(hitLayer));
    }
}
