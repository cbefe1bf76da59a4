// Stand-in for the UniWebView native web view: the component and its message type; no page is ever shown, the native side's
// messages and close request come in through SendMessage (ReceivedMessage, WebViewDone) as the plugin's do.
using UnityEngine;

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

    /// <summary>The native view's message from the page (a "uniwebview://path?args" URL), sent with SendMessage.</summary>
    void ReceivedMessage(string rawMessage)
    {
        OnReceivedMessage?.Invoke(this, new UniWebViewMessage(rawMessage));
    }

    /// <summary>The native view's close request (its done or back button): the view goes unless a handler says no.</summary>
    void WebViewDone(string message)
    {
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
        {
            Destroy(this);
        }
    }
}

/// <summary>A message sent by the page through a custom URL scheme.</summary>
public struct UniWebViewMessage
{
    public string path;

    public UniWebViewMessage(string rawMessage)
    {
        string rest = rawMessage.Substring(rawMessage.IndexOf("://") + 3);
        path = rest.Split('?')[0];
    }
}
