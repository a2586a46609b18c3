/*
 * Keeps a row of icons for the sliceables still to come, a "done/total" counter and a "Next"/"LAST
 * CHANCE!" label. AddSliceables stores the total and adds icons in reverse order. Pop removes the
 * newest icon and counts it as done. ClearAll resets the counts and destroys the icons before the
 * next set.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SliceablesLeft : MonoBehaviour {

    [SerializeField]
    private bool showSliceables;

    [SerializeField]
    private LayoutGroup layoutGroup;

    [SerializeField]
    private Image sliceableImagePrefab;

    [SerializeField]
    private GameObject productsParent;

    [SerializeField]
    private TextMeshProUGUI productsLeft;

    [SerializeField]
	private TextMeshProUGUI nextText;

	private int initProductsCount;
    private int currentProduct;

    List<GameObject> sliceables = new List<GameObject>();

    public void AddSliceable(SliceableObject _sliceable) {

        Image sliceableImage = Instantiate(sliceableImagePrefab);
        // Each sliceable must carry a SpriteRenderer; its sprite is copied onto a new icon.
        sliceableImage.sprite = _sliceable.GetComponent<SpriteRenderer>().sprite;
        sliceableImage.gameObject.transform.SetParent(layoutGroup.transform, false);

        // With showSliceables off, the icons still exist and take up layout space, but their
        // images are not drawn.
        sliceableImage.enabled = showSliceables;

        sliceables.Add(sliceableImage.gameObject);

        RefreshProducts();

    }

    public void AddSliceables(SliceableObject[] _sliceables) {

        initProductsCount = _sliceables.Length;

        // Adding in reverse puts the first array item at the end of the list, and Pop takes it
        // first. For [A, B, C] the list is [C, B, A], and A is popped first.
        for (int i = _sliceables.Length - 1; i > -1; i--) {
            AddSliceable(_sliceables[i]);
        }

    }

    /// <summary>
    /// Each pop that removes an icon advances the counter: after one of three, it reads "1/3".
    /// </summary>
    public void Pop() {

        if(sliceables.Count != 0) {
			nextText.text = "Next";
            currentProduct += 1;
            Destroy(sliceables[sliceables.Count-1]);
            sliceables.RemoveAt(sliceables.Count - 1);
        }

		// Once no icons remain, the label switches to the last-chance text, including when Pop is
		// called on an already empty row.
		if (sliceables.Count == 0) {
			nextText.text = "LAST CHANCE!";
		}

        RefreshProducts();
    }

    void RefreshProducts() {
        // With a single product the counter and its parent are hidden.
        if (initProductsCount == 1) {
            productsParent.SetActive(false);
            return;
        }
        productsParent.SetActive(true);
        productsLeft.text = currentProduct + "/" + initProductsCount;
    }


    public void ClearAll() {

        // The counts are reset without refreshing the label, so the old text stays visible until
        // the next add or pop.
        initProductsCount = 0;
        currentProduct = 0;

        for (int i = 0; i < sliceables.Count; i++) {
            Destroy(sliceables[i].gameObject);
        }

        sliceables.Clear();
    }

}
