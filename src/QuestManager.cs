/*
 * Scene singleton holding the configured quest assets. Init initializes every one of them, while
 * the Quests property exposes only the enabled ones and feeds the progress totals shown in the UI.
 */
using System.Collections.Generic;
using AdvancedInspector;
using System.Linq;
using UnityEngine;

[AdvancedInspector(true)]
public class QuestManager : MonoBehaviour
{

    private static QuestManager instance;

    public static QuestManager Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    [Bypass]
    private QuestBase[] quests;
    /// <summary>
    /// The list is cached on first use. An empty result is rebuilt on every read, and once the
    /// cache is filled, later changes to IsEnabled are not seen.
    /// </summary>
    public QuestBase[] Quests
    {
        get
        {
            if (activeQuests != null && activeQuests.Count > 0)
                return activeQuests.ToArray();

            activeQuests = new List<QuestBase>();

            for (int i = 0; i < quests.Length; i++)
            {
                if (quests[i].IsEnabled)
                {
                    activeQuests.Add(quests[i]);
                }
            }

            return activeQuests.ToArray();
        }
    }

    private List<QuestBase> activeQuests;

    /// <summary>
    /// Sums the unlocked levels over enabled quests.
    /// </summary>
    public int CompletedQuestsNumber
    {
        get
        {

            int number = 0;

            for (int i = 0; i < Quests.Length; i++)
            {
                number += Quests[i].CompletionLevel();
            }

            return number;
        }
    }

    /// <summary>
    /// Counts three levels per enabled quest, so four quests give 12.
    /// </summary>
    public int AllQuestsNumber
    {
        get
        {
            return Quests.Length * 3;
        }
    }

    public bool QuestShouldBeCollected
    {
        get
        {
            // Scans every configured quest, disabled ones included, unlike the counters above.
            for (int i = 0; i < quests.Length; i++)
            {
                if (quests[i].ShouldBeCollected)
                {
                    return true;
                }
            }

            return false;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        // Disabled quests are initialized too.
        for (int i = 0; i < quests.Length; i++)
        {
            quests[i].Initialize();
        }
    }

    [ContextMenu("Reset all saves")]
    public void ResetAllSaves()
    {
        // Every configured quest is reset, disabled ones included.
        for (int i = 0; i < quests.Length; i++)
        {
            quests[i].ResetData();
        }
    }
}
