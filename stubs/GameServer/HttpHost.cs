// Stand-in for the web servers that host the game's services (IIS for the game API, a static file
// host for the patches): an HttpListener on localhost that logs each request on one stdout line.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>An HTTP answer, with what the request log line says about it.</summary>
    internal sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/octet-stream";
        public byte[] Body = new byte[0];
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        public string Note = string.Empty;

        public static Reply Error(int status, string why)
        {
            return new Reply { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(why), Note = why };
        }
    }

    internal sealed class HttpHost
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Func<HttpListenerRequest, Reply> m_Handle;

        public HttpHost(int port, Func<HttpListenerRequest, Reply> handle)
        {
            m_Listener.Prefixes.Add("http://localhost:" + port + "/");
            m_Handle = handle;
        }

        public void Start()
        {
            m_Listener.Start();
            Task.Run(Accept);
        }

        public void Stop()
        {
            if (m_Listener.IsListening)
            {
                m_Listener.Stop();
                m_Listener.Close();
            }
        }

        private async Task Accept()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await m_Listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Reply reply;
            try
            {
                reply = m_Handle(request);
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.GetType().Name + ": " + e.Message);
            }
            Console.WriteLine("[server] " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + reply.Status
                + (reply.Note.Length > 0 ? " " + reply.Note : string.Empty));
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                foreach (KeyValuePair<string, string> header in reply.Headers)
                {
                    response.Headers.Add(header.Key, header.Value);
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is System.IO.IOException)
            {
                Console.WriteLine("[server] " + request.Url.AbsolutePath + ": the client went away (" + e.Message + ")");
            }
        }
    }
}
