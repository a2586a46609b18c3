using UnityEngine;

/// <summary>
/// One star of a quest row: the full star shows for a reached level, the empty one otherwise.
/// </summary>
public class EnableDisableStar : MonoBehaviour
{
    [SerializeField]
    private GameObject enabledStar;

    [SerializeField]
    private GameObject disabledStar;

    public bool IsOn { get { return enabledStar != null && enabledStar.activeSelf; } }

    public void SwitchStar(bool on)
    {
        if (enabledStar != null)
            enabledStar.SetActive(on);

        if (disabledStar != null)
            disabledStar.SetActive(!on);
    }
}
