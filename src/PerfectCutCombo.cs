/*
 * Combo that, when enabled, optionally starts a two-second slow motion and then shows its display;
 * when disabled it returns false, so ComboManager applies no rewards.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class PerfectCutCombo : ComboObject 
{
    public override bool OnCombo()
    {
        if (EnableCombo == false)
            return false;

        if(bulletTime)
            Bullettime.Instance.StartBulletTime(2);

        comboGUI.ShowComboInfo(this);

        return true;
    }
}
