/*
 * Keeps a tutorial on/off flag in PlayerPrefs under tutorialEnabled, shows disabledImage while it
 * is off, and exposes the flag through IsEnabled. Start restores the saved flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class SwitchTutorial : MonoBehaviour
{

    [SerializeField]
    private Image disabledImage;
    private bool isEnabled = true;

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
    }

    public void SwitchState()
    {
        if (IsEnabled)
            DisableTutorial();
        else
            EnableTutorial();
    }
    protected void EnableTutorial()
    {
        PlayerPrefs.SetInt("tutorialEnabled", 1);
        disabledImage.enabled = false;
        isEnabled = true;
    }
    public void DisableTutorial()
    {
        PlayerPrefs.SetInt("tutorialEnabled", 0);
        disabledImage.enabled = true;
        isEnabled = false;
    }
    public void Init()
    {
        // A missing key reads as 0, so the tutorial starts disabled on the first run even though
        // isEnabled begins true.
        if (PlayerPrefs.GetInt("tutorialEnabled", 0) == 1)
            EnableTutorial();
        else
            DisableTutorial();

           
    }

    private void Start()
    {
        Init();
    }
}
