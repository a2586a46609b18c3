/*
 * Shows a short code for the active localization language, and each click moves to the next
 * language in the list. Start must run before any click, because it loads the list and sizes the
 * code cache to match it.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class LanguageView : MonoBehaviour {

    /// <summary>
    /// The count of languages the game ships with; the code cache and the cycle follow the
    /// project's language list.
    /// </summary>
    private const int langaugeNum = 11;

    [SerializeField]
    private TextMeshProUGUI labelLangCurrent;

    private List<string> languages;
    private string[] codes;
    private int idCurrent = -1;

    public void Start() {
        languages = I2.Loc.LocalizationManager.GetAllLanguages();

        codes = new string[languages.Count];

        // The list position of the current language is the starting point for the cycle.
        idCurrent = languages.IndexOf(I2.Loc.LocalizationManager.CurrentLanguage);
        labelLangCurrent.text = GetCode(idCurrent);
    }

    public void Cycle_OnClick() {
        idCurrent++;
        // Past the last language the cycle wraps to the first, so with 3 languages the positions
        // go 0, 1, 2, 0.
        if (idCurrent >= languages.Count) {
            idCurrent = 0;
        }

        I2.Loc.LocalizationManager.CurrentLanguage = languages[idCurrent];
        labelLangCurrent.text = GetCode(idCurrent);
    }

    /// <summary>
    /// Each code is looked up once and cached. Only its last two characters are kept, so "en-US"
    /// becomes "US", while a two-character code such as "fr" stays as it is.
    /// </summary>
    string GetCode(int id) {
        if (codes[id] == null) {
            string code = I2.Loc.LocalizationManager.GetLanguageCode(languages[id]);
            codes[id] = code.Substring(code.Length - 2);
        }

        return codes[id];
    }
}
