// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request with HttpClient, started on a
// background task when the WWW is constructed; `yield return www` waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Requests not done yet (EngineLoop.Run gives them real time).</summary>
        internal static int s_InFlight;
        /// <summary>
        /// Every request shares HttpClient's default timeout, after which error reads "Request
        /// timeout"; Unity's WWW has no timeout setting.
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false, UseCookies = false });

        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private volatile bool m_IsDone;
        private string m_Error;
        private byte[] m_Bytes = new byte[0];
        private Encoding m_Encoding = Encoding.UTF8;
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>GET when postData is null, else POST of postData; headers go with the request.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = "Malformed URL: " + e.Message;
                m_IsDone = true;
                return;
            }
            Interlocked.Increment(ref s_InFlight);
            Task.Run(() => Fetch(request));
        }

        private async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
                    int code = (int)response.StatusCode;
                    string reason = response.ReasonPhrase ?? response.StatusCode.ToString();
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version + " " + code + " " + reason;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    m_Headers = headers;
                    string charset = response.Content.Headers.ContentType?.CharSet;
                    if (!string.IsNullOrEmpty(charset))
                    {
                        try
                        {
                            m_Encoding = Encoding.GetEncoding(charset.Trim('"'));
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    if (code >= 400)
                    {
                        m_Error = code + " " + reason;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = ErrorText(e);
            }
            finally
            {
                request.Dispose();
                m_IsDone = true;
                Interlocked.Decrement(ref s_InFlight);
            }
        }

        private static string ErrorText(Exception e)
        {
            if (e is OperationCanceledException)
            {
                return e.InnerException is TimeoutException ? "Request timeout" : "Aborted";
            }
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                if (inner is SocketException se)
                {
                    return se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.TryAgain
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                }
            }
            return e.Message;
        }

        public override bool keepWaiting
        {
            get { return !m_IsDone; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        /// <summary>Null on success; "404 Not Found" style for an HTTP error status, else the failure.</summary>
        public string error
        {
            get { return m_IsDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return Ready() ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!Ready())
                {
                    return "";
                }
                string s = m_Encoding.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        /// <summary>Response headers with upper-case names, plus "STATUS" (the status line).</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!Ready())
                {
                    return new Dictionary<string, string>();
                }
                return m_Headers;
            }
        }

        private bool Ready()
        {
            if (!m_IsDone)
            {
                Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
            }
            return m_IsDone;
        }

        public void Dispose()
        {
            if (!m_IsDone)
            {
                m_Cancel.Cancel();
            }
        }
    }
}
