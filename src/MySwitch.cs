/*
 * Animated on/off switch built from DOTween sequences. SwitchState flips the state, and SetSwitch
 * forces a given state, running the animation even if the switch is already in that state. Every
 * change kills the running sequence and finishes it, then builds a new one. The new one slides the
 * handle, fades the old icon out, blends the background colour and fades the new icon in.
 * isEnabled starts false and nothing animates until the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using PrivevioWrapper;
using DG.Tweening;


public class MySwitch : MonoBehaviour {

    [SerializeField]
    private Image background;
    [SerializeField]
    private Color okColor;
    [SerializeField]
    private Color noColor;
    [SerializeField]
    private Image okImage;
    [SerializeField]
    private Image noImage;
    [SerializeField]
    private Image sliderImage;

    [SerializeField]
    private float switchTime = 0.3f;

    public bool IsOn { get { return isEnabled; } }

    private bool isEnabled;

    private Sequence switchSequence;

    public void SwitchState() {

        if (isEnabled) {
            DisableSwitch();
        } else {
            EnableSwitch();
        }

    }

    private void EnableSwitch() {

        // Kill(true) jumps the running tweens to their end values before a new sequence takes the new ones.
        if (switchSequence != null) {
            switchSequence.Kill(true);
        }
        switchSequence = DOTween.Sequence();

        isEnabled = true;

        // The slide sets the sequence length to switchTime. The interval appended after it delays
        // the new icon. With 0.3: the old icon fades from 0 to 0.15, the background and slide run
        // from 0 to 0.3, there is a pause until 0.45, and the new icon fades in until 0.6.
        switchSequence.Append(sliderImage.rectTransform.DOPivotX(1, switchTime));

        switchSequence.Insert(0, noImage.DOFade(0, switchTime / 2));
        switchSequence.Insert(0, background.DOColor(okColor, switchTime));
        switchSequence.AppendInterval(switchTime / 2);
        switchSequence.Append(okImage.DOFade(1, switchTime / 2));

        switchSequence.Play();

    }

    public void SetSwitch(bool _toggleOn = true) {

        if (_toggleOn) {
            EnableSwitch();
        } else {
            DisableSwitch();
        }

    }

    private void DisableSwitch() {

        if (switchSequence != null) {
            switchSequence.Kill(true);
        }
        switchSequence = DOTween.Sequence();

        isEnabled = false;

        // Mirrors EnableSwitch: the pivot goes to 0, the "ok" icon fades out and the "no" icon
        // fades in, with the same timing.
        switchSequence.Append(sliderImage.rectTransform.DOPivotX(0, switchTime));

        switchSequence.Insert(0, okImage.DOFade(0, switchTime / 2));
        switchSequence.Insert(0, background.DOColor(noColor, switchTime));
        switchSequence.AppendInterval(switchTime / 2);
        switchSequence.Append(noImage.DOFade(1, switchTime / 2));

        switchSequence.Play();

    }
}
