/*
 * Button handlers for the rating prompt: one opens the external rating page, the other records
 * that the player declined.
 */
using UnityEngine;

public class RateUI : MonoBehaviour {

    public void OnRate() {
        GlobalBehaviour<ExternalPageRate>.Instance.OpenExternal();
    }

    public void OnDecline() {
        Rate.RateDeclined = true;
    }
}
