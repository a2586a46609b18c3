/*
 * Combo display whose ShowComboInfo has an empty body, so showing a perfect cut draws nothing
 * here.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class PerfectCutGUI : ComboGUI 
{
    public override void ShowComboInfo(ComboObject combo)
    {
    }
}
