/*
 * On each left mouse press, looks up three serialized terms through the Localized extension and
 * prints the results. SetLanguage switches the current I2 language only when the manager knows
 * that language.
 */
using App.Scripts.Custom.Manager.Localization;
using I2.Loc;
using UnityEngine;

public class TestLocalization : MonoBehaviour
{
    private string text1;
    private string text2;
    private string text3;
    [SerializeField] private string Term1;
    [SerializeField] private string Term2;
    [SerializeField] private string Term3;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            text1 = Term1.Localized();
            text2 = Term2.Localized();
            text3 = Term3.Localized();

            print(text1);
            print(text2);
            print(text3);
        }
    }

    public void SetLanguage(string language)
    {
        // An unknown language name is ignored, so the current language stays as it was.
        if (LocalizationManager.HasLanguage(language))
        {
            LocalizationManager.CurrentLanguage = language;
        }
    }
}
