using UnityEngine;

/// <summary>
/// Start of the menu scene: once every manager has woken, it sets them going in order and shows
/// the main menu.
/// </summary>
public class MenuStarter : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.Init();
        LevelManager.Instance.Init();
        BladesManager.Instance.InitializeBlades();
        MoneyManager.Instance.Init();
        QuestManager.Instance.Init();
        SkillsManager.Instance.Init();

        GameManager.Instance.ShowMainWindow();
    }
}
