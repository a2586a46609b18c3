/*
 * A popup that shows a skill name and can close itself after a short delay, asking
 * CustomGameManager to show the tutorial window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;

public class SkillsPopup : Window
{

    [SerializeField]
    private TextMeshProUGUI skillName;

    private Coroutine closeCoroutine;

    public void ShowWithText(string _text)
    {
        skillName.text = _text;
        Show();
    }

    public void TimedClose()
    {
        // Stopping the earlier coroutine lets repeated calls restart the delay instead of queuing
        // several closes.
        if (closeCoroutine != null)
            StopCoroutine(closeCoroutine);

        closeCoroutine = StartCoroutine(TimeAndClose());

        if (CustomGameManager.Instance)
            CustomGameManager.Instance.ShowTutorialWindow();
    }

    IEnumerator TimeAndClose()
    {
        yield return new WaitForSeconds(0.1f);
        Close(false);
    }
}
