/*
 * Fills the quest list UI. The first call instantiates one button per enabled quest under content,
 * and every call refreshes all buttons and the progress text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestsUiManager : MonoBehaviour
{

    [SerializeField]
    private Transform content;
    [SerializeField]
    private QuestUiButton  questUiButtonPrefab;



    bool initialized;
    List<QuestUiButton> buttons = new List<QuestUiButton>();

    [SerializeField]
    TextMeshProUGUI progressText;

    public void InitializeAndRefresh()
    {
        Initialize();
        Refresh();
    }

    void Initialize()
    {
        // Buttons are built only once, so quests enabled later get no button.
        if (initialized)
            return;

        QuestUiButton instantied;
        for (int i = 0; i < QuestManager.Instance.Quests.Length; i++)
        {
            instantied = Instantiate(questUiButtonPrefab);
            instantied.transform.SetParent(content, false);
            instantied.Initialize(QuestManager.Instance.Quests[i]);
            buttons.Add(instantied);
        }

        initialized = true;
    }

    void Refresh()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Refresh();
        }

        // Shows completed levels over total levels, for example "5/12".
        progressText.text = QuestManager.Instance.CompletedQuestsNumber + "/" + QuestManager.Instance.AllQuestsNumber;
    }

}
