/*
 * Shows the game modes as buttons that already sit under a parent transform. The first time the
 * window is shown, the buttons are sorted by name and paired with LevelManager's modes. The
 * buttons refresh whenever GameManager reports a finished game. The element last passed to
 * SetCurrent decides which mode's levels PlayCurrent opens.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class SelectModeWindow : Window
{
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private Transform parent;

    IScrollableElement currentElement;
    public ModeSelectButton CurrentMode
    {
        // SetCurrent must have been called first, because this reads the component from the stored
        // element's GameObject.
        get { return currentElement.GameObject.GetComponent<ModeSelectButton>(); }
    }

    List<ModeSelectButton> buttons = new List<ModeSelectButton>();

    void Awake()
    {
        GameManager.OnGameFinished += Refresh;
    }

    public override void Show()
    {
        // Buttons are built once; later shows reuse the same list.
        if (buttons.Count == 0)
            CreateButtons();

        base.Show();
    }

    void CreateButtons()
    {
        GameMode[] modes = LevelManager.Instance.GameModes;

        // GetComponentsInChildren without includeInactive returns only components on active
        // GameObjects; disabled components are filtered out below.
        buttons.AddRange(parent.GetComponentsInChildren<ModeSelectButton>());

        //remove disabled buttons
        for (int i = 0; i < buttons.Count; i++)
        {
            if (!buttons[i].enabled)
            {
                buttons.RemoveAt(i);
                // Stepping back after a removal makes the element that shifted into slot i get
                // checked too.
                i--;
            }
        }

        //sort alphabetically
        buttons.Sort(CompareListByName);

        // The i-th button by name gets the i-th mode: with buttons A, B, C and modes m0, m1, A
        // gets m0 and B gets m1.
        for (int i = 0; i < modes.Length; i++)
        {
            if (!buttons[i].enabled)
            {
                buttons.RemoveAt(i);
                i--;
                continue;
            }

            buttons[i].AttachMode(modes[i]);
        }
    }
    int CompareListByName(ModeSelectButton i1, ModeSelectButton i2)
    {
        // string.CompareTo compares using the current culture.
        return i1.GameObject.name.CompareTo(i2.GameObject.name);
    }


    void Refresh()
    {
        if (buttons == null)
            CreateButtons();

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Refresh();
        }
    }

    void DeleteButtons()
    {
        if (buttons == null)
            return;

        for (int i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i].gameObject);
        }
        buttons.Clear();
    }

    public void SetCurrent(IScrollableElement _current)
    {
        currentElement = _current;
    }
    public void PlayCurrent()
    {
        CurrentMode.ShowLevels();
    }
}
