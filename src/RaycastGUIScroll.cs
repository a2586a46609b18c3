/*
 * Turns the LeanTouch scrolling script on only while a touch that began on this object is held.
 * When a touch begins, it raycasts the UI and enables scrolling if this object is the topmost hit.
 * When the first touch ends, scrolling is disabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaycastGUIScroll : MonoBehaviour {

    [SerializeField]
    private GraphicRaycaster raycaster;

    [SerializeField]
    private Lean.LeanTouch scrollScript;

    private GameObject prevObject;
    private GameObject current;

    // Update is called once per frame
    void Update() {

        if (Input.touchCount == 0) {
            return;
        }

        if (Input.GetTouch(0).phase == TouchPhase.Began) {
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            raycaster.Raycast(pointerData, results);

            // Only the topmost hit counts, so a touch on a child or an overlapping element does
            // not start scrolling.
            if (results.Count > 0 && results[0].gameObject == gameObject) {
                scrollScript.enabled = true;
            }
        }

        if (Input.touchCount == 0) {
            return;
        }

        // Any first touch that ends turns scrolling off, wherever that touch began.
        if (Input.GetTouch(0).phase == TouchPhase.Ended) {
            scrollScript.enabled = false;
        }
    }
}
