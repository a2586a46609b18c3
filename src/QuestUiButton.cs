/*
 * One row of the quest list. Initialize attaches a quest, and Refresh re-checks its unlock,
 * redraws stars, texts, progress bar and miniature, and switches the row into reward mode when a
 * level's prize is waiting. GivePrize pays the first waiting level, spawns money particles, saves
 * the money and redraws. When every level is collected, the row shows its completed state and
 * hides the reward button once the prize particles finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DarkTonic.MasterAudio;

public class QuestUiButton : MonoBehaviour
{
    [SerializeField]
    MyBar bar;

    [SerializeField]
    TextMeshProUGUI title, description, progress;

    [SerializeField]
    Image miniature;


    [SerializeField]
    private EnableDisableStar[] stars;

    [SerializeField]
    Button rewardButton;

    [SerializeField]
    GameObject rewardParent, completedParent;

    [SerializeField]
    private TextMeshProUGUI rewardText;

    [SerializeField]
    ParticleSystem getPrizeParticles;

    [SerializeField]
    GameObject borderSelect, buttonParticles, locked;

    QuestBase attachedQuest;
    QuestBase.QuestLevel attachedQuestLevel;

    public void Initialize(QuestBase _attachedQuest)
    {
        attachedQuest = _attachedQuest;
    }

    /// <summary>
    /// True while the reward button offers a waiting prize; LockPrize clears it only while a level
    /// remains open.
    /// </summary>
    bool prizeUnlocked = false;

    /// <summary>
    /// LockPrize resets the row first; then the first level whose prize is waiting shows its
    /// reward.
    /// </summary>
    public void Refresh()
    {
        attachedQuest.CheckUnlock();
        LockPrize();

        // stars and questLevels are indexed together, so the quest needs at least as many levels
        // as there are stars.
        for (int i = 0; i < stars.Length; i++)
        {
            // prizeUnlocked limits reward mode to the first waiting level, whose prize text is
            // then shown.
            if (prizeUnlocked == false && attachedQuest.questLevels[i].ShouldBeCollected)
            {
                attachedQuestLevel = attachedQuest.questLevels[i];
                UnlockPrize();
            }

            stars[i].SwitchStar(attachedQuest.questLevels[i].unlocked);
        }

        title.text = attachedQuest.QuestTitle;
        description.text = attachedQuest.QuestDescription;

        // CurrentQuest is null once every level is unlocked and collected, and the row then shows
        // its completed state.
        if(attachedQuest.CurrentQuest != null)
        {
            bar.SetBarPercentage(attachedQuest.CurrentQuest.CompletionPercentage);
            // For example, 3 hits of 5 shows "3/5" with the bar at 0.6.
            progress.text = attachedQuest.CurrentQuest.hitCount + "/" + attachedQuest.CurrentQuest.hitLimit;

        }

        else
        {
            bar.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
            rewardParent.SetActive(false);
            completedParent.SetActive(true);

        }

        miniature.sprite = attachedQuest.questImage;

        
    }

    void UnlockPrize()
    {
        prizeUnlocked = true;
        rewardButton.interactable = true;
        rewardText.text = attachedQuestLevel.moneyPrize.ToString();
        buttonParticles.SetActive(true);
        borderSelect.SetActive(true);
        bar.gameObject.SetActive(false);
        rewardButton.gameObject.SetActive(true);
    }

    void LockPrize()
    {
        // While a level is still open, the row is reset to its locked look; with none left, the
        // particle-wait coroutine starts, at most one at a time.
        attachedQuestLevel = attachedQuest.GetFirstUncompleted();

        buttonParticles.SetActive(false);
        bar.gameObject.SetActive(true);
        rewardButton.gameObject.SetActive(false);
        if (attachedQuestLevel != null)
        {
            prizeUnlocked = false;
            rewardButton.interactable = false;
            rewardText.text = attachedQuestLevel.moneyPrize.ToString();
            borderSelect.SetActive(false);
            if (attachedQuest.LockedInsufficientContent)
            {
                locked.SetActive(true);
            }
            else
            {
                locked.SetActive(false);
            }
        }

        else if (waitForParticlesCoroutine == null)
        {
            waitForParticlesCoroutine = StartCoroutine(WaitForParticles());
        }
    }

    public void GivePrize()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // Only the first waiting level is paid per press, since the loop breaks after it.
            if (attachedQuest.questLevels[i].ShouldBeCollected)
            {
                getPrizeParticles.Play();
                attachedQuest.CollectPrize();
                MasterAudio.PlaySound("reward");


                // The amount comes from the same level that CollectPrize just paid, because both
                // pick the first waiting level.
                MoneyUISpawner.Instance.SpawnMoneyParticles(attachedQuest.questLevels[i].moneyPrize, rewardParent.transform.position, rewardButton.image.canvas.worldCamera);
                MoneyManager.Instance.Save();
                LockPrize();
                Refresh();

                break;
            }
        }

    }

    Coroutine waitForParticlesCoroutine;
    IEnumerator WaitForParticles()
    {
        // The button stops reacting while the particles play and is hidden once they end.
        rewardButton.enabled = false;
        while (getPrizeParticles.IsAlive())
        {
            yield return new WaitForFixedUpdate();
        }

        rewardButton.gameObject.SetActive(false);

        waitForParticlesCoroutine = null;
    }

}
