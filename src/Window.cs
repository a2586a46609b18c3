using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A UI window shown and closed by activating its object. An open window that closes on Back sits
/// on the WindowManager stack, so Back closes the top one. The serialized events run on show and on
/// close; the scenes call other components through them.
/// </summary>
public class Window : MonoBehaviour
{
    public enum state
    {
        CLOSED,
        OPENED
    }

    [Tooltip("Pushed to the WindowManager stack on show, so Back closes it. Off for the main menu, the HUD and the loader.")]
    [SerializeField]
    private bool closeOnBack = true;

    [Tooltip("When above 0, the window closes itself this many unscaled seconds after each show.")]
    [SerializeField]
    private float autoCloseAfter = 0;

    [SerializeField]
    private UnityEvent onShow = new UnityEvent();

    [SerializeField]
    private UnityEvent onClose = new UnityEvent();

    [NonSerialized]
    private bool attached;

    [NonSerialized]
    private Coroutine closeDelayed;

    public state CurrentState
    {
        get { return gameObject.activeSelf ? state.OPENED : state.CLOSED; }
    }

    public UnityEvent OnShowEvent { get { return onShow; } }
    public UnityEvent OnClosedEvent { get { return onClose; } }

    /// <summary>
    /// Showing an open window runs its show event again (the window refreshes) without a second
    /// push.
    /// </summary>
    public virtual void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);

            if (closeOnBack && !attached && WindowManager.Instance != null)
            {
                WindowManager.Instance.AttachWindow(this);
                attached = true;
            }
        }

        StopCloseDelayed();
        OnShow();

        if (autoCloseAfter > 0)
            CloseDelayed(autoCloseAfter);
    }

    /// <summary>
    /// Closing a closed window does nothing, unless force is set: the WindowManager closes the top
    /// of its stack that way, and the window leaves the stack even when it was closed already.
    /// </summary>
    public virtual void Close(bool force)
    {
        bool wasOpen = gameObject.activeSelf;

        if (!wasOpen && !force)
            return;

        StopCloseDelayed();

        if ((attached || force) && WindowManager.Instance != null)
            WindowManager.Instance.DetachWindow();
        attached = false;

        if (!wasOpen)
            return;

        gameObject.SetActive(false);
        OnClosed();
    }

    /// <summary>
    /// Waits in unscaled time, so a window closes while the game is frozen too.
    /// </summary>
    public void CloseDelayed(float delay)
    {
        if (!gameObject.activeInHierarchy)
            return;

        StopCloseDelayed();
        closeDelayed = StartCoroutine(CloseAfter(delay));
    }

    IEnumerator CloseAfter(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        closeDelayed = null;
        Close(false);
    }

    void StopCloseDelayed()
    {
        if (closeDelayed != null)
        {
            StopCoroutine(closeDelayed);
            closeDelayed = null;
        }
    }

    protected virtual void OnShow()
    {
        onShow.Invoke();
    }

    protected virtual void OnClosed()
    {
        onClose.Invoke();
    }
}
