/*
 * Base types for saved data. SaveableClass is an empty serializable base for save payloads.
 * SaveableScriptableObject saves, loads and clears such payloads through Saver, under a token
 * derived from its serialized saverToken.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveableClass
{
    public SaveableClass()
    {
        
    }
}

public class SaveableScriptableObject : ScriptableObject
{
    [SerializeField]
    private string saverToken;
    public string SaverToken
    {
        get
        {
            if (string.IsNullOrEmpty(saverToken))
            {
                return string.Empty;
            }
            // An existing suffix is removed before it is added again, so repeated reads do not
            // stack "_save".
            if (saverToken.Contains("_save"))
            {
                saverToken = saverToken.Remove(saverToken.IndexOf("_save"), 5);
            }
            // The getter also rewrites the stored field: invalid filename characters and spaces
            // become underscores and "_save" is appended, so "my level" becomes "my_level_save".
            var invalids = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalids.Length; i++)
            {
                saverToken = saverToken.Replace(invalids[i], '_');
            }
            saverToken = saverToken.Replace(' ', '_');
            saverToken += "_save";
            return saverToken;
        }
        set => saverToken = value;
    }

    protected virtual void OnValidate()
    {
        // Running the getter here stores the normalised token in the serialized field whenever the
        // inspector value changes.
        saverToken = SaverToken;
    }

    public virtual void Save(SaveableClass _saveClass)
    {
        Saver.Instance.Save(SaverToken, _saveClass);
    }

    protected virtual T Load<T>() where T : SaveableClass, new()
    {
        // A fresh T is passed to Saver as the default, which is why T needs a parameterless
        // constructor.
        return Saver.Instance.Load<T>(SaverToken, new T());
    }

    [ContextMenu("Clear save data")]
    public void ClearSave()
    {
        Saver.ClearSaveFile(SaverToken);
        // OnClearData runs after the save file is cleared and does nothing here, so subclasses can
        // override it to reset their state.
        OnClearData();
    }

    protected virtual void OnClearData()
    {
        
    }
}
