/*
 * Shows a randomly chosen localized tip.
 */
using UnityEngine;
using TMPro;

public class RandomTip : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI tipLabel;

    [SerializeField]
    private string[] tipsIds;

    public void RandomizeTip() {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be drawn. tipsIds needs at least one entry.
        tipLabel.text = I2.Loc.ScriptLocalization.Get("tips/" + tipsIds[Random.Range(0, tipsIds.Length)]);
    }
}
