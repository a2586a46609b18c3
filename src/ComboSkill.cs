/*
 * Skill asset that switches one combo on or off: unlocking sets that combo's EnableCombo flag in
 * the game manager's combo table and locking clears it. With no game manager, both calls do
 * nothing.
 */
using UnityEngine;
using I2.Loc;

[CreateAssetMenu(fileName = "ComboSkill", menuName = "Skills/Combo")]
public class ComboSkill : Skill
{
    [SerializeField]
    ComboInfo.ComboType comboToUnlock;

    protected override void LockSkill()
    {
        if(CustomGameManager.Instance)
            CustomGameManager.Instance.ComboManager.Combos[comboToUnlock].EnableCombo = false;
    }

    protected override void UnlockSkill()
    {
        if (CustomGameManager.Instance)
            CustomGameManager.Instance.ComboManager.Combos[comboToUnlock].EnableCombo = true;
    }
}
