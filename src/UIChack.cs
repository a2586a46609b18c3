/*
 * Re-initialises the horizontal scroll snap when this RectTransform changes size. The call is
 * deferred to the end of the frame, so several resizes in one frame cause one Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;

public class UIChack : UIBehaviour
{
	public HorizontalScrollSnap snappingScript;

	Coroutine cor;

	protected override void OnRectTransformDimensionsChange ()
	{
		base.OnRectTransformDimensionsChange();
		if(cor == null)
			cor = StartCoroutine(WaitForFrame());

	}

	IEnumerator WaitForFrame(){
		yield return new WaitForEndOfFrame();
		snappingScript.Init();
		// Clearing the handle lets the next resize schedule a new Init.
		cor = null;
	}
}
