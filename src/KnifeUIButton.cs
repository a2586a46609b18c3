/*
 * Displays one blade in a scrollable knife picker and keeps it in step with its blade's lock
 * state. Initialize must run first: it stores the blade and the UI manager and copies the blade's
 * sprite at its native size. Clicks, and the scroller's BringForward and SendToBack calls, all end
 * in Refresh, which greys out a locked knife with its coin price or shows an unlocked one in full
 * colour. An unlocked knife that is the selected element also makes its blade the current one
 * through BladesManager, looked up by its index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class KnifeUIButton : MonoBehaviour, IScrollableElement {

    /// <summary>
    /// Raised with this element only when an unlocked knife is clicked, before the blade is
    /// selected.
    /// </summary>
    public System.Action<IScrollableElement> OnClicked;

    public BladeObject AttachedBlade { get { return attachedBlade; } }

    private BladeObject attachedBlade;

    [SerializeField]
    private Image knifeImage;
    [SerializeField]
    private GameObject lockImage;
    [SerializeField]
    private TextMeshProUGUI price;

    private Color lockedColor = Color.gray;
    private Color unlockedColor = Color.white;

    private bool isSelected;

    private BladesUIManager bladesUI;

    public void Initialize(BladeObject _blade, BladesUIManager _uiManager) {
        bladesUI = _uiManager;
        attachedBlade = _blade;
        knifeImage.sprite = AttachedBlade.BladeSprite;
        knifeImage.SetNativeSize();
    }

    // Use this for button events
    public void OnClick() {
        // Clicks on a locked knife are ignored: no event is raised and the current blade stays as
        // it is.
        if (!AttachedBlade.IsLocked) {
            if (OnClicked != null) {
                OnClicked(this);
            }
            SelectBlade();
        }
    }

    private void SelectBlade() {
        BladesManager.Instance.SetBlade(BladesManager.Instance.GetBladeIndex(AttachedBlade));
    }

    public GameObject GameObject { get { return this.gameObject; } }

    public bool IsEnabled { get { return this.enabled; } }

    public void Refresh() {
        if (attachedBlade.IsLocked) {
            ShowLocked();
        } else {
            ShowUnlocked();
        }
    }

    /// <summary>
    /// The selected element is shown at full scale, and marking it selected before Refresh makes an
    /// unlocked blade the current one.
    /// </summary>
    public void BringForward(float lerpValue = 1) {
        transform.localScale = Vector3.one;
        isSelected = true;
        Refresh();
    }

    public void SendToBack(float lerpValue = 1) {
        // Refresh runs while isSelected still holds its old value, so an element that was selected
        // and is unlocked selects its blade once more before it shrinks to 80% scale.
        Refresh();
        transform.localScale = Vector3.one * 0.8f;
        isSelected = false;
    }

    private void ShowLocked() {
        knifeImage.color = lockedColor;
        lockImage.SetActive(true);
        // A price is written only for coin prices; for any other currency the label keeps whatever
        // text it already had.
        if (attachedBlade.PriceClass.CurrencyType == BuyIngamePrice.ECurrency.Coins) {
            price.text = attachedBlade.PriceClass.PriceCoins.ToString();
        }
    }

    private void ShowUnlocked() {
        knifeImage.color = unlockedColor;
        lockImage.SetActive(false);
        if (isSelected) {
            SelectBlade();
        }
    }
}
