// Stand-in for the Unity engine: WWW web requests (real ones, through HttpClient) and the legacy Network.player address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string failure;
        Texture2D tex;

        public WWW(string url) : this(url, null, null)
        {
        }

        // With post data the request is a POST, as in the engine.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                Task.Run(() => Send(request));
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        // The environment variable UNITY_WWW_REDIRECT (e.g. http://127.0.0.1:8080) points every request at this machine:
        // the servers the code names are not reachable here.
        static string Redirect(string url)
        {
            string target = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (string.IsNullOrEmpty(target) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return url;
            }
            return target.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        void Finish(byte[] body, string error)
        {
            data = body ?? new byte[0];
            failure = error;
            done = true;
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // A placeholder texture once bytes have arrived (images are not decoded).
        public Texture2D texture
        {
            get
            {
                if (tex == null && bytes.Length > 0)
                {
                    tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public void Dispose() { cancel.Cancel(); }
    }

    public struct NetworkPlayer
    {
        // The machine's first non-loopback IPv4 address.
        public string ipAddress
        {
            get
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus != OperationalStatus.Up)
                    {
                        continue;
                    }
                    foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address.Address))
                        {
                            return address.Address.ToString();
                        }
                    }
                }
                return "127.0.0.1";
            }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }
}
