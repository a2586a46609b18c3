/*
 * Base for a quest made of ordered levels; each level counts hits toward a limit, unlocks at that
 * limit and then holds a money prize to collect. Subclasses call Load and Initialize, then feed
 * events into IncrementByOne. That method adds a hit to the first level not both unlocked and
 * collected, checks its unlock, and marks the level list for saving under SaverToken. Unlocking
 * raises the static OnQuestUnlocked for this quest, while CollectPrize pays the first waiting
 * level and saves at once. Title and description are re-read from localization on each access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AdvancedInspector;
using I2.Loc;
using UnityEngine;

public abstract class QuestBase : ScriptableObject
{
    /// <summary>
    /// Static, so one handler list serves every quest asset.
    /// </summary>
    public static Action<QuestBase> OnQuestUnlocked; 

    private const string tagPrefix = "Quests/";
    private const string titleSuffix = "_title";
    private const string descriptionSuffix = "_description";

    [Bypass]
    [SerializeField]
    public List<QuestLevel> questLevels = new List<QuestLevel>();
    [SerializeField] private bool isEnabled = true;

    public bool IsEnabled { get { return isEnabled; } }
    bool lockedInsufficientContent;
    public bool LockedInsufficientContent
    {
        get
        {
            return lockedInsufficientContent;
        }
    }
    /// <summary>
    /// One-based view of the index last chosen by GetFirstUncompleted.
    /// </summary>
    public int CurrentLevel { get { return currentLevel+1; } }
    int currentLevel;
    protected QuestLevel currentQuest;

    [SerializeField]
    public Sprite questImage;
    [SerializeField]
    string localizationTag;
    [SerializeField]
    string questTitle;
    [SerializeField]
    string questDescription;

    [SerializeField]
    private string saverToken;
    /// <summary>
    /// The getter normalizes the stored token on every read and writes it back. Invalid file-name
    /// characters and spaces become underscores, and "_Questsave" is appended once, so "Hit Cars"
    /// becomes "Hit_Cars_Questsave" and later reads leave it unchanged.
    /// </summary>
    public virtual string SaverToken
    {
        get
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidChars.Length; i++)
            {
                saverToken = saverToken.Replace(invalidChars[i], '_');
            }
            saverToken = saverToken.Replace(' ', '_');
            if (!saverToken.Contains("_Questsave"))
                saverToken += "_Questsave";

            return saverToken;
        }
        set
        {
            saverToken = value;
        }
    }

    /// <summary>
    /// Returns the first level that is unlocked but not yet paid, or null.
    /// </summary>
    QuestLevel QuestWithPrize
    {
        get
        {
            for (int i = 0; i < questLevels.Count; i++)
            {
                if (questLevels[i].ShouldBeCollected)
                {
                    return questLevels[i];
                }
            }

            return null;
        }
    }

    public bool ShouldBeCollected
    {
        get
        {
            if (QuestWithPrize != null)
            {
                return true;
            }

            return false;
        }
    }

    public QuestLevel CurrentQuest
    {
        get
        {
            return currentQuest;
        }
    }


    public string QuestTitle
    {
        get
        {
            Localize();
            return questTitle;
        }
        set
        {
            questTitle = value;
        }
    }
    public string QuestDescription
    {
        get
        {
            Localize();
            return questDescription;
        }
        set
        {
            questDescription = value;
        }
    }

    public abstract void CheckUnlock();

    public virtual void Initialize()
    {
        Localize();
        // Clearing before adding keeps repeated Initialize calls from stacking handlers on a
        // level.
        for (int i = 0; i < questLevels.Count; i++)
        {
            questLevels[i].OnQuestLevelUnlocked = null;
            questLevels[i].OnQuestLevelUnlocked += OnQuestLevelUnlocked;
        }

    }

    public void IncrementByOne()
    {
        // Hits always go to the first level not yet both unlocked and collected. A level that is
        // unlocked but unpaid therefore keeps taking hits, which AddHit caps at its limit. When
        // every level is done, nothing happens.
        GetCurrentQuest();

        if (currentQuest == null)
            return;


        currentQuest.AddHit();

        currentQuest.CheckUnlock();


        // The save is marked rather than written, so Saver decides when the write happens;
        // CollectPrize writes immediately.
        Save(true);

    }

    protected void GetCurrentQuest()
    {
        currentQuest = null;
        currentQuest = GetFirstUncompleted();
    }

    void OnQuestLevelUnlocked()
    {
        if (OnQuestUnlocked != null)
            OnQuestUnlocked(this);
    }

    public int CompletionLevel()
    {
        int completion = 0;
        for (int i = 0; i < questLevels.Count; i++)
        {
            if (questLevels[i].unlocked)
            {
                completion++;
            }
        }
        return completion;
    }

    /// <summary>
    /// Also records the found index in currentLevel.
    /// </summary>
    public QuestLevel GetFirstUncompleted()
    {
        for (int i = 0; i < questLevels.Count; i++)
        {
            if (questLevels[i].unlocked == false || questLevels[i].prizeCollected == false)
            {
                currentLevel = i;
                return questLevels[i];
            }
        }

        return null;
    }

    public void CollectPrize()
    {
        // Expects a waiting prize, so callers check ShouldBeCollected first.
        QuestWithPrize.CollectPrize();

        Save(false);
    }

    public void Save(bool mark = true)
    {
        if(mark)
            Saver.Instance.MarkForSave(SaverToken, questLevels);
        else
            Saver.Instance.Save(SaverToken, questLevels);
    }

    protected void Load()
    {
        // Saver's result replaces the list, so level events are hooked in Initialize after
        // loading, as the subclasses do.
        questLevels = Saver.Instance.Load(SaverToken, questLevels);
        GetCurrentQuest();
    }

    void Localize()
    {
        // Keys take the form "Quests/" + tag + "_title" or "_description". An empty or missing
        // translation keeps the current text and logs a warning.
        string localized = ScriptLocalization.Get(tagPrefix + localizationTag + titleSuffix);
        if(!String.IsNullOrEmpty(localized))
        {
            QuestTitle = localized;
        }
        else
            Debug.LogWarning("missing localization " + tagPrefix + localizationTag + titleSuffix);

        localized = ScriptLocalization.Get(tagPrefix + localizationTag + descriptionSuffix);
        if (!String.IsNullOrEmpty(localized))
        {
            QuestDescription = localized;
        }
        else
            Debug.LogWarning("missing localization " + tagPrefix + localizationTag + descriptionSuffix);
    }

    #region ResetFunctions

    void OnValidate()
    {
        // Running the getter in the editor stores the normalized token in the asset.
        saverToken = SaverToken;
    }

    [ContextMenu("Clear save data")]
    public void ResetData()
    {
        // Deletes the saved file and clears each level in memory.
        Saver.ClearSaveFile(SaverToken);
        for (int i = 0; i < questLevels.Count; i++)
        {
            questLevels[i].Reset();
        }
    }
    #endregion

    [Serializable]
    public class QuestLevel
    {
        [NonSerialized]
        public Action OnQuestLevelUnlocked;

        public PrivevioAchievementsIDs achievementID;
        public int moneyPrize;
        public bool unlocked;
        [ReadOnly]
        public int hitCount;
        public bool prizeCollected;
        public int hitLimit = 5;


        /// <summary>
        /// hitCount divided by hitLimit, so 3 of 5 gives 0.6; CheckUnlock unlocks at 1.
        /// </summary>
        public float CompletionPercentage
        {
            get
            {
                return (float)hitCount / (float)hitLimit;
            }
        }

        public bool ShouldBeCollected
        {
            get
            {
                return (unlocked && prizeCollected == false);
            }
        }

        public void CheckUnlock()
        {
            // Fires once, because the unlocked flag blocks repeats.
            if (CompletionPercentage >= 1 && unlocked == false)
            {
                unlocked = true;
                OnUnlocked();
            }
        }

        /// <summary>
        /// Notifies the owning quest first, then reports the achievement to the platform and to
        /// analytics.
        /// </summary>
        protected virtual void OnUnlocked()
        {
            if (OnQuestLevelUnlocked != null)
                OnQuestLevelUnlocked();

            PrivevioWrapper.PrivevioPlatform.Achievements.UnlockAchievement(achievementID);

            PrivevioAnalytics.SendAchievement(achievementID);
        }

        public void CollectPrize()
        {
            MoneyManager.Instance.AddMoney(moneyPrize);
            prizeCollected = true;
        }

        public void Reset()
        {
            unlocked = false;
            prizeCollected = false;
            hitCount = 0;
        }

        public void AddHit()
        {
            // Clamp keeps the count within 0 to hitLimit, so at 5 of 5 another hit leaves it at 5.
            hitCount = Mathf.Clamp(hitCount += 1, 0, hitLimit);
        }

    }

}
