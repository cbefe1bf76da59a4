/*
 * Treats every string given to SplitText as a localization key, reloading the current language and
 * looking the key up before the base class splits and upper-cases it. Awake applies the serialized
 * key when one is set.
 */
using Ralrenix;
using UnityEngine;
using UnityEngine.UI;

public class SplitTextLocalized : SplitText
{
    [SerializeField]
    private string localizedString;

    private void Awake()
    {
        if (string.IsNullOrEmpty(localizedString))
        {
            return;
        }

        SetText(localizedString);
    }

    public override void SetText(string trackName)
    {
        base.SetText(GetLocalizedText(trackName));
    }

    public override void SetText(string first, string second)
    {
        base.SetText(GetLocalizedText(first), GetLocalizedText(second));
    }

    private string GetLocalizedText(string text)
    {
        TextLocalization.LoadLanguage(CommonUtils.getLanguage());
        // A null lookup result becomes empty text, so the base ToUpper call always gets a string.
        return TextLocalization.GetText(text) ?? string.Empty;
    }
}
