/*
 * Rebuilds the product grid for the current game mode each time the window opens and after every
 * finished game. Old tiles are destroyed and one tile is created for each product that is not
 * force-locked.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SliceableBuyManager : MonoBehaviour {

    [SerializeField]
    private GridLayoutGroup grid;

    [SerializeField]
    private SliceableBuyButton buttonPrefab;

    private List<SliceableBuyButton> buttons = new List<SliceableBuyButton>();

    private void Reinitialize() {
        // Removing the handler before adding it keeps exactly one subscription, however often this
        // runs. Removing a delegate that is not attached does nothing.
        GameManager.OnGameFinished -= Reinitialize;
        GameManager.OnGameFinished += Reinitialize;

        for (int i = 0; i < buttons.Count; i++) {
            Destroy(buttons[i].gameObject);
        }

        // Destroy takes effect at the end of the frame, but the list is emptied at once so new
        // tiles are not mixed with the old ones.
        buttons.Clear();

        GameMode mode = LevelManager.Instance.CurrentGameMode;

        for (int i = 0; i < mode.Products.Length; i++) {

            if (mode.Products[i].IsForceLocked) {
                continue;
            }

            SliceableBuyButton productButton = Instantiate(buttonPrefab);
            buttons.Add(productButton);
            // Passing false for worldPositionStays drops the prefab's world placement, so the grid
            // layout decides where the tile goes.
            productButton.gameObject.transform.SetParent(grid.transform, false);

            productButton.AttachSliceable(mode.Products[i]);
        }
    }

    public void OnWindowOpen() {
        // The selection is cleared on every open, so a product must be picked again.
        LevelManager.Instance.CurrentGameMode.SelectedProduct = null;

        Reinitialize();
    }

    private void OnDestroy() {
        // The event is static and outlives this object, so the handler is removed here.
        GameManager.OnGameFinished -= Reinitialize;
    }
}
