/*
 * Startup step that compares the running app version with the one saved in PlayerPrefs, wipes save
 * files on a version change in debug builds, stores the new version and then loads scene index 1
 * in the background. Once that scene has loaded, this object removes its handler and destroys
 * itself a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckVersion : MonoBehaviour {

    void Start()
    {
        string actualVersion = Application.version;
        // The empty default makes a first launch count as a version change.
        string savedVersion = PlayerPrefs.GetString("version", string.Empty);

        if (actualVersion != savedVersion)
        {
            // new version of game
            if(Debug.isDebugBuild)
                Saver.ClearSaveFiles();
        }

        PlayerPrefs.SetString("version", actualVersion);

        StartCoroutine(LoadAsync());
    }

    void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        StartCoroutine(WaitAndDestroy());
    }

    IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(1);

        Destroy(gameObject);
    }

    IEnumerator LoadAsync()
    {
        // Waits one frame after Start before the load begins.
        yield return null;

        // Subscribes before starting the load so the loaded event cannot be missed.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadSceneAsync(1);

        yield return null;
    }
}
