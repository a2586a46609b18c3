/*
 * A window that, when shown, gives input focus to a chosen button. When closed, it clears that
 * focus and opens a follow-up window, so windows can be shown one after another. It can also start
 * play through CustomGameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChainWindow : Window
{
    [SerializeField]
    private Window nextWindowToOpen;
    [SerializeField]
    private Button buttonToFirstSelect;

    protected override void OnShow()
    {
        if (buttonToFirstSelect != null && EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(buttonToFirstSelect.gameObject);

        base.OnShow();
    }

    protected override void OnClosed()
    {
        //close selected if any
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(null);

        // Unity's implicit bool check treats an unassigned or destroyed window as false, so
        // nothing is opened then.
        if (nextWindowToOpen)
            nextWindowToOpen.Show();

        base.OnClosed();
    }

    private void Close()
    {
        Close(false);
    }

    public void PlayGame()
    {
        CustomGameManager.Instance.Play();
    }
}
