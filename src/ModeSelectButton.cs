using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Carousel entry for one game mode. The entry brought forward becomes the current mode. A locked
/// mode shows its lock and price and is bought through BuyIngameController; an unlocked one opens
/// the mode's level-selection window.
/// </summary>
public class ModeSelectButton : MonoBehaviour, IScrollableElement
{
    [SerializeField]
    private TextMeshProUGUI modeName;

    [SerializeField]
    private Image modeImage;

    [SerializeField]
    private GameObject lockObject;

    [SerializeField]
    private TextMeshProUGUI price;

    [SerializeField]
    private TextMeshProUGUI highScore;

    [Tooltip("Called once the mode is bought (the play button checks the lock again).")]
    [SerializeField]
    private UnityEngine.Events.UnityEvent onUnlocked = new UnityEngine.Events.UnityEvent();

    private GameMode attachedMode;

    public GameObject GameObject { get { return gameObject; } }

    public bool IsEnabled { get { return enabled; } }

    public void AttachMode(GameMode _mode)
    {
        attachedMode = _mode;
        Refresh();
    }

    public void Refresh()
    {
        if (attachedMode == null)
            return;

        if (modeName != null)
            modeName.text = attachedMode.ModeName;

        if (modeImage != null && attachedMode.ModeSprite != null)
            modeImage.sprite = attachedMode.ModeSprite;

        if (lockObject != null)
            lockObject.SetActive(attachedMode.Locked);

        if (price != null)
        {
            BuyIngamePrice modePrice = attachedMode.Price;
            price.text = modePrice.CurrencyType == BuyIngamePrice.ECurrency.Coins
                ? modePrice.PriceCoins.ToString() : modePrice.CurrencyType.ToString();
        }

        if (highScore != null)
            highScore.text = attachedMode.GetHighScore().ToString();
    }

    public void BringForward(float lerpValue = 1)
    {
        transform.localScale = Vector3.one;

        if (attachedMode != null && LevelManager.Instance != null)
            LevelManager.Instance.CurrentGameMode = attachedMode;

        Refresh();
    }

    public void SendToBack(float lerpValue = 1)
    {
        transform.localScale = Vector3.one * 0.8f;
        Refresh();
    }

    /// <summary>
    /// Opens the levels of an unlocked mode; a locked mode is offered for its price first.
    /// </summary>
    public void ShowLevels()
    {
        if (attachedMode == null)
            return;

        if (attachedMode.Locked)
        {
            BuyIngameController.Buy(attachedMode.Price, OnBought, OnBuyFailed);
            return;
        }

        LevelManager.Instance.CurrentGameMode = attachedMode;
        WindowManager.Instance.OpenWindow(attachedMode.LevelSelectionWindow, true);
    }

    void OnBought()
    {
        PrivevioAnalytics.SendBought("mode", attachedMode.ModeName);
        attachedMode.Unlock();
        Refresh();
        onUnlocked.Invoke();
    }

    void OnBuyFailed()
    {
        // Too few coins opens the money window, as for a blade.
        if (attachedMode.Price.CurrencyType == BuyIngamePrice.ECurrency.Coins)
            MoneyManager.Instance.ShowMoneyWindow();

        Refresh();
    }
}
