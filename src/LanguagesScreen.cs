/*
 * Language picker. Each language handler sets Localization.language to an entry of
 * Localization.knownLanguages and closes the view, and the close button hides the view without
 * changing the language.
 */
using UnityEngine;

public class LanguagesScreen : View
{
    [SerializeField]
    LocalizedLabel chooseLanguageLabel;

    [SerializeField]
    LocalizedLabel languageOne;

    [SerializeField]
    LocalizedLabel languageTwo;

    [SerializeField]
    LocalizedLabel languageThree;

    [SerializeField]
    LocalizedLabel languageFour;

    [SerializeField]
    LocalizedLabel languageFive;

    [SerializeField]
    LocalizedLabel languageSix;

    void Start()
    {
        
    }
    public void OnEnglishLanguageSelected()
    {
        // The Lang value is used as an index, so it selects whatever entry sits at that position
        // in knownLanguages.
        Localization.language = Localization.knownLanguages[(int)Lang.English];
        Hide();
    }

    public void OnTestLanguageSelected()
    {
        // Despite the handler's name, this picks the entry at the BrazilianPortuguese index; each
        // of the other Test handlers likewise maps to one fixed Lang value.
        Localization.language = Localization.knownLanguages[(int)Lang.BrazilianPortuguese];
        Hide();
    }

    public void OnTest2LanguageSelected()
    {
        Localization.language = Localization.knownLanguages[(int)Lang.Russian];
        Hide();
    }

    public void OnTest3LanguageSelected()
    {
        Localization.language = Localization.knownLanguages[(int)Lang.spanish];
        Hide();
    }

    public void OnTest4LanguageSelected()
    {
        Localization.language = Localization.knownLanguages[(int)Lang.Indonesian];
        Hide();
    }

    public void OnTest5LanguageSelected()
    {
        Localization.language = Localization.knownLanguages[(int)Lang.Turkish];
        Hide();
    }
    public void OnCloseButtonClick()
    {
        Hide();
    }
}
