/*
 * Scene singleton listing skill assets. Init initializes each skill and registers
 * StartGameIfPopupClosed on the modules-initialized event. ShowPopup displays a skill's name and
 * description, and the tutorial window opens only once that popup is closed.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector(true)]
public class SkillsManager : MonoBehaviour
{
    static private SkillsManager instance;

    static public SkillsManager Instance
    {
        get
        {
            return instance;
        }
    }
    [SerializeField]
    [Bypass]
    private Skill[] skills;
    public Skill[] Skills
    {
        get
        {
            return skills;
        }
    }

    [SerializeField]
    private SkillsPopup popup;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        // Removing before adding keeps a single registration however often Init runs, which
        // matters because every Skill.CheckUnlock calls it.
        CustomGameManager.OnModulesInitialized -= StartGameIfPopupClosed;

        bool shouldShowPopup = false;

        for (int i = 0; i < Skills.Length; i++)
        {
            Skills[i].Initialize();
        }
        
        if (!shouldShowPopup)
            CustomGameManager.OnModulesInitialized += StartGameIfPopupClosed;
    }

    public void ShowPopup(Skill _skill)
    {
        popup.ShowWithText(_skill.skillName + "\n" + _skill.description);
    }

    public void StartGameIfPopupClosed()
    {
        // Opens the tutorial only when the skill popup is closed and a game manager exists.
        if (popup.CurrentState == Window.state.CLOSED && CustomGameManager.Instance)
        {
            CustomGameManager.Instance.ShowTutorialWindow();
        }
    }

    private void OnDestroy()
    {
        // The static event outlives this object, so the handler is removed here.
        CustomGameManager.OnModulesInitialized -= StartGameIfPopupClosed;
        instance = null;
    }
}
