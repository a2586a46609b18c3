using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class LanguageView : MonoBehaviour {

    /// <summary>
    /// Fixed count that sizes the code cache and sets where cycling wraps back to the first
    /// language.
    /// </summary>
    private const int langaugeNum = 11;

    [SerializeField]
    private TextMeshProUGUI labelLangCurrent;

    private List<string> languages;
    private string[] codes;
    private int idCurrent = -1;

    public void Start() {
        languages = I2.Loc.LocalizationManager.GetAllLanguages();

        codes = new string[langaugeNum];

        idCurrent = languages.IndexOf(I2.Loc.LocalizationManager.CurrentLanguage);
        labelLangCurrent.text = GetCode(idCurrent);
    }

    public void Cycle_OnClick() {
        idCurrent++;
        if (idCurrent >= langaugeNum) {
            idCurrent = 0;
        }

        I2.Loc.LocalizationManager.CurrentLanguage = languages[idCurrent];
        labelLangCurrent.text = GetCode(idCurrent);
    }

    string GetCode(int id) {
        if (codes[id] == null) {
            string code = I2.Loc.LocalizationManager.GetLanguageCode(languages[id]);
            // Keeps the last two characters, e.g. "pt-BR" gives "BR" and "en" gives "en". The
            // result is cached per index.
            codes[id] = code.Substring(code.Length - 2);
        }

        return codes[id];
    }
}
