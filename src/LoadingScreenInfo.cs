/*
 * Sets its header to the localized text for the given key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenInfo : MonoBehaviour
{
    public Text header;

    public void SetHeader(string key)
    {
        header.text = TextLocalization.GetText(key);
    }
}
