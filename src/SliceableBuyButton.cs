/*
 * Shop tile for one sliceable product. AttachSliceable must be called first, and it draws the
 * tile. A locked product shows a buy button with its price. An unlocked one shows a switch button
 * and its high score, and Buy starts a level with it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SliceableBuyButton : MonoBehaviour {

    private SliceableProduct attachedProduct;

    [SerializeField]
    private Image productImage;

    [SerializeField]
    private Sprite buySprite;

    [SerializeField]
    private GameObject buyButton;

    [SerializeField]
    private TextMeshProUGUI price;

    [SerializeField]
    private TextMeshProUGUI highScore;

    [SerializeField]
    private GameObject switchButton;

    public void AttachSliceable(SliceableProduct _product) {
        attachedProduct = _product;
        Refresh();
    }

    public void Buy() {
        if (!attachedProduct.IsLocked) {

            // An unlocked product becomes the mode's selected product, and a random level of the
            // current mode starts.
            LevelManager.Instance.CurrentGameMode.SelectedProduct = attachedProduct;
            LevelManager.Instance.PlayRandomLevelOnMode(LevelManager.Instance.CurrentGameMode);
        } else {
            // RemoveMoney reports whether the price could be paid. If it could not, the product
            // stays locked and the tile shows the same state after Refresh.
            bool success = MoneyManager.Instance.RemoveMoney(attachedProduct.Price);

            if (success) {
                attachedProduct.BuyProduct();
                // A newly bought product is also marked as not disabled by the user.
                attachedProduct.DisabledByUser = false;
            }
        }

        Refresh();
    }

    private void ShowLocked() {

        switchButton.SetActive(false);
        buyButton.SetActive(true);

        price.text = attachedProduct.Price.ToString();
    }

    private void ShowUnlocked() {
        switchButton.SetActive(true);
        buyButton.SetActive(false);

        highScore.text = attachedProduct.HighScore.ToString();
    }

    private void Refresh() {

        productImage.sprite = attachedProduct.ProductSprite;

        if (attachedProduct.IsLocked) {
            ShowLocked();
        } else {
            ShowUnlocked();
        }
    }
}
