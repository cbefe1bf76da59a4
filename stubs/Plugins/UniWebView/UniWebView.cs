// Stand-in for the UniWebView native web view: the component and its message type; no page is ever shown.
using UnityEngine;

#pragma warning disable CS0067 // no page runs, so no message or close request is ever raised
public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event ReceivedMessageDelegate OnReceivedMessage;

    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    /// <summary>Whether the tool bar was asked for.</summary>
    public bool toolBarShown;

    public void ShowToolBar(bool animate)
    {
        toolBarShown = true;
    }
}
#pragma warning restore CS0067

/// <summary>A message sent by the page through a custom URL scheme.</summary>
public struct UniWebViewMessage
{
    public string path;
}
