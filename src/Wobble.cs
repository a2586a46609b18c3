/*
 * Shakes the object's scale slightly on x and y for two seconds, starting again every four seconds
 * from Start onward.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Wobble : MonoBehaviour {
    
    /// <summary>
    /// Created once so each loop pass reuses the same wait object.
    /// </summary>
    private WaitForSeconds waitFor4Sec = new WaitForSeconds(4f);

	void Start() {
		StartCoroutine(WobbleCoroutine());
	}

	IEnumerator WobbleCoroutine() {
		while(true) {
			this.transform.DOShakeScale(2, new Vector3(0.05f, 0.05f, 0), 10, 45, true);
			yield return waitFor4Sec;
		}
	}
}
