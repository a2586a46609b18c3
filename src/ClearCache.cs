/*
 * Wipes the save files and every PlayerPrefs key, including the saved blade index and app version.
 */
using UnityEngine;

public class ClearCache : MonoBehaviour 
{
    public void Clear()
    {
        Saver.ClearSaveFiles();
        PlayerPrefs.DeleteAll();
    }
}
