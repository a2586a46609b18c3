/*
 * Shows or hides the play button with a puff animation, depending on whether the current game mode
 * is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class PlayButton : MonoBehaviour {

    [SerializeField]
    private GameObject buttonParent;

    [SerializeField]
    private Animator puffAnimator;

    public void Hide() {

        // Returning early when the state is already right stops the puff from replaying on
        // repeated calls.
        if (!buttonParent.activeInHierarchy) {
            return;
        }

        // A zero-length cross-fade jumps straight to the "puffKnife" state, restarting the puff at
        // once.
        puffAnimator.CrossFadeInFixedTime("puffKnife", 0);

        buttonParent.SetActive(false);
    }

    public void Show() {

        if (buttonParent.activeInHierarchy) {
            return;
        }

        puffAnimator.CrossFadeInFixedTime("puffKnife", 0);

        buttonParent.SetActive(true);
    }

    public void CheckUnlock() {

        if (!LevelManager.Instance.CurrentGameMode.Locked) {
            Show();
        } else {
            Hide();
        }
    }
}
