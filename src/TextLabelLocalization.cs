using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLabelLocalization : MonoBehaviour
{
    public string key;
    public string secondKey;

    void Start()
    {
        if (!string.IsNullOrEmpty(key))
        {
            Apply();
        }
    }

    public void ChangeText(string key)
    {
        ChangeText(key, null);
    }

    /// <summary>
    /// The text of key, followed after a space by the text of secondKey when that is not empty.
    /// </summary>
    public void ChangeText(string key, string secondKey)
    {
        this.key = key;
        this.secondKey = secondKey;
        Apply();
    }

    void Apply()
    {
        string text = string.IsNullOrEmpty(key) ? string.Empty : TextLocalization.GetText(key);
        if (!string.IsNullOrEmpty(secondKey))
        {
            text += " " + TextLocalization.GetText(secondKey);
        }
        GetComponent<Text>().text = text;
    }
}
