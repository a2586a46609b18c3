using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines a game mode: its level scenes, its products, its combo prefab, its price and the
/// level-selection window it opens. The high score, the lock and the state of every product are
/// stored through SaveableScriptableObject Load and Save, like a blade.
/// </summary>
[CreateAssetMenu(fileName = "GameMode", menuName = "ValraFen/Game Mode")]
public class GameMode : SaveableScriptableObject
{
    [Serializable]
    public class Level
    {
        [SerializeField]
        private string sceneId;

        public Level()
        {
        }

        public Level(string _sceneId)
        {
            sceneId = _sceneId;
        }

        public string SceneId { get { return sceneId; } }
    }

    [Serializable]
    private class ProductSaveValues
    {
        public bool bought;
        public bool disabledByUser;
        public int highScore;
    }

    [Serializable]
    private class ModeSaveValues : SaveableClass
    {
        public bool isLocked = true;
        public int highScore;
        public List<ProductSaveValues> products = new List<ProductSaveValues>();
    }

    [SerializeField]
    private string modeName;

    [SerializeField]
    private Sprite modeSprite;

    [SerializeField]
    private Level[] levels = new Level[0];

    [SerializeField]
    private SliceableProduct[] products = new SliceableProduct[0];

    [SerializeField]
    private GameObject comboPrefab;

    [SerializeField]
    private BuyIngamePrice price = new BuyIngamePrice();

    [SerializeField]
    private WindowManager.WindowType levelSelectionWindow = WindowManager.WindowType.LEVEL_SELECTION_NORMAL;

    [NonSerialized]
    private ModeSaveValues saveValues = new ModeSaveValues();

    [NonSerialized]
    private bool loaded;

    [NonSerialized]
    private SliceableProduct selectedProduct;

    [NonSerialized]
    private bool lastSavedLock = true;

    public string ModeName { get { return modeName; } }
    public Sprite ModeSprite { get { return modeSprite; } }
    public Level[] Levels { get { return levels; } }
    public SliceableProduct[] Products { get { return products; } }
    public GameObject ComboPrefab { get { return comboPrefab; } }
    public BuyIngamePrice Price { get { return price; } }
    public WindowManager.WindowType LevelSelectionWindow { get { return levelSelectionWindow; } }

    public bool Locked { get { return saveValues.isLocked; } }

    /// <summary>
    /// The product the player chose to play; null plays every product left on.
    /// </summary>
    public SliceableProduct SelectedProduct
    {
        get { return selectedProduct; }
        set { selectedProduct = value; }
    }

    /// <summary>
    /// The prefabs a round spawns: the selected product, else every unlocked product the player
    /// left on, else every unlocked one.
    /// </summary>
    public SliceableObject[] GetUnlockedSliceables
    {
        get
        {
            List<SliceableObject> result = new List<SliceableObject>();

            if (selectedProduct != null && !selectedProduct.IsLocked)
            {
                result.Add(selectedProduct.ObjectPrefab);
                return result.ToArray();
            }

            for (int pass = 0; pass < 2 && result.Count == 0; pass++)
            {
                for (int i = 0; i < products.Length; i++)
                {
                    SliceableProduct product = products[i];

                    if (product == null || product.IsLocked || product.IsForceLocked)
                        continue;

                    if (pass == 0 && product.DisabledByUser)
                        continue;

                    result.Add(product.ObjectPrefab);
                }
            }

            if (result.Count == 0)
                Debug.LogWarning("Game mode " + modeName + " has no unlocked product.");

            return result.ToArray();
        }
    }

    /// <summary>
    /// Loads the saved state on the first call; later calls keep the state in memory, store what
    /// changed and unlock the mode once its price is met (free, or liked or rated meanwhile).
    /// </summary>
    public void Initialize()
    {
        if (!loaded)
        {
            // Without a token of its own the mode saves under its name, in letters and digits only,
            // since SaverToken mangles a token holding an underscore or a space.
            if (string.IsNullOrEmpty(SaverToken))
            {
                string token = "mode";
                foreach (char c in string.IsNullOrEmpty(modeName) ? name : modeName)
                {
                    if (char.IsLetterOrDigit(c))
                        token += c;
                }
                SaverToken = token;
            }

            saveValues = Load<ModeSaveValues>();
            lastSavedLock = saveValues.isLocked;
            loaded = true;

            for (int i = 0; i < products.Length; i++)
            {
                ProductSaveValues saved = i < saveValues.products.Count ? saveValues.products[i] : null;

                products[i].Initialize(this);

                if (saved != null)
                {
                    if (saved.bought)
                        products[i].BuyProduct();

                    products[i].DisabledByUser = saved.disabledByUser;
                    products[i].HighScore = saved.highScore;
                }
            }
        }

        if (saveValues.isLocked && IsPriceMet())
            saveValues.isLocked = false;

        SaveIfChanged();
    }

    bool IsPriceMet()
    {
        switch (price.CurrencyType)
        {
            case BuyIngamePrice.ECurrency.Coins:
                return price.PriceCoins <= 0;
            case BuyIngamePrice.ECurrency.Free:
            case BuyIngamePrice.ECurrency.LimitedTimeFree:
                return true;
            default:
                return BuyIngameController.CheckSpecialCurrencyUsed(price);
        }
    }

    public void Unlock()
    {
        saveValues.isLocked = false;
        Save();
    }

    public Level GetRandomLevel()
    {
        return levels[UnityEngine.Random.Range(0, levels.Length)];
    }

    public int GetHighScore()
    {
        return saveValues.highScore;
    }

    /// <summary>
    /// Also stores the score on the selected product and puts the new global high score into the
    /// player profile, which is what the leaderboard receives.
    /// </summary>
    public void SetHighScore(int score)
    {
        saveValues.highScore = score;

        if (selectedProduct != null && score > selectedProduct.HighScore)
            selectedProduct.HighScore = score;

        if (LevelManager.Instance != null && MoneyManager.Instance != null && MoneyManager.Instance.PlayerProfile != null)
            MoneyManager.Instance.PlayerProfile.HighScore = LevelManager.Instance.GlobalHighScore;
    }

    public void Save()
    {
        CollectProducts();
        lastSavedLock = saveValues.isLocked;
        Save(saveValues);
    }

    /// <summary>
    /// Saves only when a product or the lock changed since the last save.
    /// </summary>
    public void SaveIfChanged()
    {
        if (loaded && (CollectProducts() || saveValues.isLocked != lastSavedLock))
            Save();
    }

    /// <summary>
    /// Products keep their state in memory only; it is copied here so the save holds what was
    /// bought or switched off. Returns whether anything changed.
    /// </summary>
    bool CollectProducts()
    {
        bool changed = false;

        for (int i = 0; i < products.Length; i++)
        {
            if (saveValues.products.Count <= i)
            {
                saveValues.products.Add(new ProductSaveValues());
                changed = true;
            }

            ProductSaveValues saved = saveValues.products[i];
            bool bought = !products[i].IsLocked;

            if (saved.bought != bought || saved.disabledByUser != products[i].DisabledByUser || saved.highScore != products[i].HighScore)
            {
                saved.bought = bought;
                saved.disabledByUser = products[i].DisabledByUser;
                saved.highScore = products[i].HighScore;
                changed = true;
            }
        }

        return changed;
    }

    protected override void OnClearData()
    {
        saveValues = new ModeSaveValues();
        loaded = false;
    }
}
