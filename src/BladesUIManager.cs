using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The blade shop: one knife button per blade in a SnappingScroll. A bought blade is selected when
/// it is brought forward or clicked; the shown blade, when locked, is bought with the buy button.
/// </summary>
public class BladesUIManager : MonoBehaviour
{
    [SerializeField]
    private SnappingScroll scroll;

    [Tooltip("The scroll's content, parent of the knife buttons.")]
    [SerializeField]
    private Transform content;

    [SerializeField]
    private KnifeUIButton buttonPrefab;

    [Tooltip("Shown while the blade in front is locked.")]
    [SerializeField]
    private GameObject buyButton;

    [SerializeField]
    private TextMeshProUGUI buyPrice;

    [SerializeField]
    private TextMeshProUGUI bladeName;

    private List<KnifeUIButton> buttons = new List<KnifeUIButton>();

    /// <summary>
    /// Called when the shop window opens: the buttons are made once, then refreshed, and the scroll
    /// starts at the current blade.
    /// </summary>
    public void OnWindowOpen()
    {
        BladeObject[] blades = BladesManager.Instance.Blades;

        if (buttons.Count == 0)
        {
            for (int i = 0; i < blades.Length; i++)
            {
                KnifeUIButton button = Instantiate(buttonPrefab);
                // The scroll orders its elements by name.
                button.gameObject.name = "Knife_" + i.ToString("00");
                button.transform.SetParent(content, false);
                button.Initialize(blades[i], this);
                button.OnClicked += OnButtonClicked;
                buttons.Add(button);
            }
        }

        for (int i = 0; i < buttons.Count; i++)
            buttons[i].Refresh();

        int current = BladesManager.Instance.GetBladeIndex(BladesManager.Instance.CurrentBlade);
        scroll.InitializeElements(current);

        if (current < buttons.Count)
            scroll.ScrollTo(buttons[current]);

        RefreshBuyButton();
    }

    void OnButtonClicked(IScrollableElement element)
    {
        scroll.ScrollTo(element);
        RefreshBuyButton();
    }

    /// <summary>
    /// For the scroll's element-selected event.
    /// </summary>
    public void OnElementSelected(IScrollableElement element)
    {
        RefreshBuyButton();
    }

    KnifeUIButton ShownButton
    {
        get { return scroll.SelectedElement as KnifeUIButton; }
    }

    /// <summary>
    /// Buys the blade in front. Without enough coins BladeObject opens the money window.
    /// </summary>
    public void BuyShown()
    {
        KnifeUIButton shown = ShownButton;

        if (shown == null || !shown.AttachedBlade.IsLocked)
            return;

        shown.AttachedBlade.Buy();

        // Refreshing the button in front selects the blade once it is bought.
        shown.BringForward(1);
        RefreshBuyButton();
    }

    /// <summary>
    /// Selects the blade in front when it is bought.
    /// </summary>
    public void SelectShown()
    {
        KnifeUIButton shown = ShownButton;

        if (shown != null)
            shown.OnClick();
    }

    void RefreshBuyButton()
    {
        KnifeUIButton shown = ShownButton;

        if (shown == null)
            return;

        BladeObject blade = shown.AttachedBlade;

        if (bladeName != null)
            bladeName.text = blade.BladeName;

        if (buyButton != null)
            buyButton.SetActive(blade.IsLocked);

        if (buyPrice != null)
            buyPrice.text = blade.PriceClass.PriceCoins.ToString();
    }
}
