/*
 * Pops up a reward window whenever any quest is unlocked. It sets the title and picture, plays the
 * "reward" sound and shows the window.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DarkTonic.MasterAudio;

public class QuestAchievedWindow : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private Image miniature;

    [SerializeField]
    private Window questWindow;

	[SerializeField] private UIParticleSystem uiParticleSystem;

	private void Awake() {
		// The particle system is optional and is initialized only when one is assigned.
		if (uiParticleSystem) {
			uiParticleSystem.Initialize();
		}
	}

	private void ShowQuest(QuestBase quest) {
        title.text = quest.QuestTitle;
        miniature.sprite = quest.questImage;

        MasterAudio.PlaySound("reward");

        questWindow.Show();
    }

    private void OnEnable() {
        // The handler is attached while the object is enabled and removed when it is disabled, so
        // a disabled window never reacts and no handler is left on the static event.
        QuestBase.OnQuestUnlocked += ShowQuest;
    }

    private void OnDisable() {
        QuestBase.OnQuestUnlocked -= ShowQuest;
    }
}
