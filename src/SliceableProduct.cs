/*
 * A ScriptableObject asset for one sliceable product, holding its prefab, price and lock settings
 * plus a nested serializable save record. The save record stores the lock state, high score and a
 * user-disabled flag. IsLocked reads the saved lock unless the unlock override is set, while
 * BuyProduct, and Initialize for zero-price products, clear it. ProductSprite falls back to the
 * prefab's sprite and caches it, and OnValidate fills that cache in the editor.
 */
using UnityEngine;
using AdvancedInspector;

[CreateAssetMenu(fileName = "SliceableProduct", menuName = "SliceableProduct")]
public class SliceableProduct : ScriptableObject {

    /// <summary>
    /// Persisted per-product state; a product starts locked with a high score of zero.
    /// </summary>
    [System.Serializable]
    class SaveValues : SaveableClass
    {
        [SerializeField]
        private bool disabledByUser;

        [SerializeField]
        private int highScore = 0;

        [SerializeField]
        private bool locked = true;

        public bool IsLocked
        {
            get
            {
                return locked;
            }

            set
            {
                locked = value;
            }
        }

        public bool DisabledByUser
        {
            get
            {
                return disabledByUser;
            }

            set
            {
                disabledByUser = value;
            }
        }

        public int HighScore
        {
            get
            {
                return highScore;
            }
            set
            {
                highScore = value;
            }
        }
    }
    [SerializeField]
    SliceableObject objectPrefab;

    /// <summary>
    /// Exposed through IsForceLocked only; IsLocked does not consult it.
    /// </summary>
    [SerializeField]
    bool forceLocked;

    [SerializeField]
    int price;

    /// <summary>
    /// Forces IsLocked to report false without changing the saved lock state.
    /// </summary>
    [SerializeField]
    bool unlock;

    [SerializeField]
    SaveValues saveClass;


    [SerializeField]
    [BypassAttribute]
    Sprite productSprite;
    public SliceableObject ObjectPrefab
    {
        get
        {
            return objectPrefab;
        }
    }

    public bool IsForceLocked
    {
        get
        {
            return forceLocked;
        }
    }

    public int Price
    {
        get
        {
            return price;
        }
    }

    public bool IsLocked
    {
        get
        {
            // The unlock flag wins over saved data; otherwise the saved lock decides.
            if (unlock)
            {
                return false;
            }
            return saveClass.IsLocked;
        }
    }

    public int HighScore
    {
        get
        {
            return saveClass.HighScore; ;
        }set
        {
            saveClass.HighScore = value;
        }
    }

    public bool DisabledByUser
    {
        get
        {
            return saveClass.DisabledByUser;
        }
        set
        {
            saveClass.DisabledByUser = value;
        }
    }

    [HideInInspector]
    public Sprite ProductSprite
    {
        get
        {
            if(ObjectPrefab == null)
            {
                return null;
            }
            else
            {
                // Cached after the first lookup, so a later prefab change keeps the old sprite
                // until this field is cleared.
                if(productSprite == null)
                {
                    productSprite = ObjectPrefab.GetComponent<SpriteRenderer>().sprite;
                }
                return productSprite;
            }
            
        }
    }

    public void Initialize(GameMode _gameMode)
    {
        // Free products are unlocked automatically when initialized.
        if(price == 0)
        {
            BuyProduct();
        }
    }

    public void BuyProduct()
    {
        // Writes only the saved flag and does not check or deduct the price.
        if (saveClass.IsLocked)
        {
            saveClass.IsLocked = false;
        }
    }

    protected void OnValidate()
    {
        // Runs in the editor so the cached sprite is filled from the prefab when the asset
        // changes.
        productSprite = ProductSprite;

    }
}
