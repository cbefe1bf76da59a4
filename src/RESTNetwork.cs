/*
 * Sends HTTP requests through Unity's WWW, adding a stored set of authorization headers plus
 * Content-Type and Method to each one. GET, POST, POSTBinary and PUTBinary start the request at
 * once and return it; when a callback is given, a coroutine on this component waits for completion
 * and hands the finished request on. The text of the latest successful tracked response is kept in
 * NetworkResults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;
using Ralrenix;

public class RESTNetwork : MonoBehaviour
{
    private Dictionary<string, string> authHeader;
    private string networkResults;

    public RESTNetwork(Dictionary<string, string> _authHeader)
    {
        authHeader = _authHeader;
    }

    public string NetworkResults
    {
        get
        {
            return networkResults;
        }
    }

    /// <summary>
    /// Adds or replaces one header, creating the dictionary if needed; headers are copied into each
    /// request as it is built, so a change affects only later requests.
    /// </summary>
    public void UpdateAuthHeader(string key, string value)
    {
        if (authHeader == null)
            authHeader = new Dictionary<string, string>();

        authHeader[key] = value;
    }

    /// <summary>
    /// Posts a small JSON object with a random test value to a fixed endpoint as a binary body,
    /// without a callback.
    /// </summary>
    public WWW POSTTest()
    {
        JSONNode json = new JSONClass();
        json["wk_1"] = "test" + CommonUtils.getRandomNumber(0, 100);
        byte[] data = Encoding.UTF8.GetBytes(json.ToString());
        string url = "https://api.kii.com/api/apps/YOUR_KII_APP_ID/buckets/KOK_PlayerProfile/objects";
        WWW request = new WWW(url, data, GetHeader("application/binary", "POST"));
        return request;
    }

    /// <summary>
    /// Without a callback no coroutine runs, so the caller must wait on the returned WWW and
    /// NetworkResults is not updated.
    /// </summary>
    public WWW GET(string url, Action<WWW> onComplete)
    {
        WWW request = new WWW(url, null, GetHeader("application/json", "GET"));
        if (onComplete != null)
            StartCoroutine(WaitForRequest(request, onComplete));

        return request;
    }

    public WWW POST(string url, byte[] postData, Action<WWW> onComplete)
    {
        WWW request = new WWW(url, postData, GetHeader("application/json", "POST"));
        if (onComplete != null)
            StartCoroutine(WaitForRequest(request, onComplete));

        return request;
    }

    public WWW POSTBinary(string url, byte[] data, Action<WWW> onComplete)
    {
        WWW request = new WWW(url, data, GetHeader("application/binary", "POST"));
        if (onComplete != null)
            StartCoroutine(WaitForRequest(request, onComplete));

        return request;
    }

    /// <summary>
    /// Sent as a POST carrying an X-HTTP-Method-Override header of PUT, for servers that honour
    /// that override.
    /// </summary>
    public WWW PUTBinary(string url, byte[] data, Action<WWW> onComplete)
    {
        Dictionary<string, string> header = GetHeader("application/binary", "POST");
        header["X-HTTP-Method-Override"] = "PUT";

        WWW request = new WWW(url, data, header);
        if (onComplete != null)
            StartCoroutine(WaitForRequest(request, onComplete));

        return request;
    }

    /// <summary>
    /// On success the response text is stored before the callback runs; on error only a log entry
    /// is written and the callback is never called.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www, Action<WWW> onComplete)
    {
        yield return www;

        if (www.error == null)
        {
            networkResults = www.text;
            onComplete(www);
        }
        else
        {
            Debug.LogError(www.error + " :: " + www.text);
        }
    }

    private Dictionary<string, string> GetHeaderParse(string contentType, string _method = "POST")
    {
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
        header.Add("X-Parse-REST-API-Key", "YOUR_PARSE_REST_API_KEY");
        header.Add("Content-Type", contentType);
        header.Add("Method", _method);
        return header;
    }

    /// <summary>
    /// Builds a new dictionary for each request, so a caller such as PUTBinary can add headers to
    /// it without changing the stored auth headers.
    /// </summary>
    private Dictionary<string, string> GetHeader(string contentType, string _method = "POST")
    {
        Dictionary<string, string> header = new Dictionary<string, string>();
        foreach (string key in authHeader.Keys)
        {
            header.Add(key, authHeader[key]);
        }
        header.Add("Content-Type", contentType);
        header.Add("Method", _method);
        return header;
    }
}
