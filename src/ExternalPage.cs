/*
 * Opens an outside page and judges success by whether the app lost and then regained focus within
 * a time limit. OpenExternal starts a coroutine that shows a loader, opens the subclass's url
 * after half a second and waits up to five real seconds; OnApplicationFocus clears the waiting
 * flag once focus returns after being lost. The coroutine then reports success or failure through
 * the events and drops every subscriber, so handlers from one attempt never fire for the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public abstract class ExternalPage<TGlobal> : GlobalBehaviour<TGlobal>, IGlobal where TGlobal : Component, IGlobal
{
    public event GameEvent OnSuccess;
    public event GameEvent OnFail;

    public bool Inited { get; set; }

    protected bool isWaitingForExternal;
    bool focusLost;

    public void OpenExternal()
    {
        focusLost = false;
        StartCoroutine(WaitingForExternal());
    }

    protected virtual void Fail()
    {
        OnFail.SafeCall();
    }

    protected virtual void Success()
    {
        OnSuccess.SafeCall();
    }

    protected IEnumerator WaitingForExternal()
    {
        isWaitingForExternal = true;

        WindowManager.Instance.ShowLoader();

        // Real-time waits keep running while the game's time scale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        Application.OpenURL(url);

        float timerTimeout = 5;
        // Example: focus lost at 1 second and back at 3 ends the loop early with success; a page
        // that never takes focus fails after 5 seconds.
        while (isWaitingForExternal && timerTimeout > 0)
        {
            timerTimeout -= Time.unscaledDeltaTime ;
            yield return null;
        }
        
        yield return new WaitForSecondsRealtime(0.5f);

        WindowManager.Instance.CloseLoader();

        if (isWaitingForExternal)
        {
            Fail();
        }
        else
        {
            Success();
        }

        isWaitingForExternal = false;
        // Assigning null inside the declaring class clears all subscribers.
        OnFail = null;
        OnSuccess = null;
    }

    protected abstract string url
    {
        get;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Only a loss followed by a return counts; a focus gain alone changes nothing because
        // OpenExternal resets focusLost to false.
        if (!hasFocus)
        {
            focusLost = true;
        }
        else if (focusLost)
        {
            isWaitingForExternal = false;
        }
    }
}
