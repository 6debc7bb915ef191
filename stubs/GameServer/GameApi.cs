// Stand-in for the game's HTTP API (the ASP.NET pages Services/Shop.aspx and Services/login.aspx),
// which is also the licence server: reads `request_data` as NetManager.Send writes it and answers
// as NetManager.OnReceive reads it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;
using System.Xml.Linq;

namespace GameServer
{
    internal sealed class GameApi
    {
        public const string Root = "/Services/";
        private const string kSessionCookie = "ASP.NET_SessionId";

        // MESSAGE_ID and RESULT_TYPE values of src/NetDefine.cs.
        private const int RES_LOGIN = 1001;
        private const int RES_SHOP = 1005;
        private const int SUCCESS = 0;
        private const int INVALID_PARAMETER = -4;
        private const int INVALIDCODE = -201;

        private readonly Options m_Options;
        private readonly Crypt m_Crypt = new Crypt();
        private readonly ConcurrentDictionary<string, int> m_Sessions = new ConcurrentDictionary<string, int>();

        public GameApi(Options options)
        {
            m_Options = options;
        }

        public Reply Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            string page = path.StartsWith(Root, StringComparison.OrdinalIgnoreCase) ? path.Substring(Root.Length).ToLowerInvariant() : null;
            if (page != "shop.aspx" && page != "login.aspx")
            {
                return Reply.Error(404, "no page " + path);
            }
            if (request.HttpMethod != "POST")
            {
                return Reply.Error(405, page + " takes POST");
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string data = HttpUtility.ParseQueryString(body)["request_data"];
            if (string.IsNullOrEmpty(data))
            {
                return Reply.Error(400, "no request_data field");
            }
            Dictionary<string, string> fields;
            try
            {
                fields = ReadJson(WithCrypt(c => c.Decrypt256(data)));
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException || e is ArgumentException || e is JsonException)
            {
                return Reply.Error(400, "request_data is not an encrypted JSON object: " + e.Message);
            }

            List<KeyValuePair<string, string>> answer = page == "login.aspx" ? SignIn(fields) : Shop(fields);
            Reply reply = new Reply { ContentType = "text/plain; charset=utf-8" };
            string session = SessionOf(request);
            if (session == null)
            {
                session = RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz012345", 24);
                m_Sessions[session] = 0;
                reply.Headers["Set-Cookie"] = kSessionCookie + "=" + session + "; path=/; HttpOnly";
            }
            int messageId = page == "login.aspx" ? RES_LOGIN : RES_SHOP;
            XElement root = new XElement("response", new XAttribute("message_id", messageId),
                answer.Select(pair => new XElement(pair.Key, pair.Value)));
            // NetManager.OnReceive skips the first character of the decrypted text: the byte-order mark.
            string text = "\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root.ToString(SaveOptions.DisableFormatting);
            reply.Body = Encoding.UTF8.GetBytes(WithCrypt(c => c.Encrypt256(text)));
            reply.Note = "session=" + session + (reply.Headers.Count > 0 ? " (new)" : string.Empty) + " " + Show(fields)
                + " => " + messageId + " " + Show(answer);
            return reply;
        }

        private List<KeyValuePair<string, string>> Shop(Dictionary<string, string> request)
        {
            List<KeyValuePair<string, string>> answer = new List<KeyValuePair<string, string>>();
            int version;
            switch (Field(request, "OPType"))
            {
                case "201":
                    // The version check (VersionUpdate.CheckVersion).
                    if (!int.TryParse(Field(request, "Ver"), out version))
                    {
                        goto default;
                    }
                    bool update = version < m_Options.LatestVersion;
                    Add(answer, "result", SUCCESS);
                    Add(answer, "updateFlag", update ? 1 : 0);
                    if (update)
                    {
                        Add(answer, "verUrl", Options.UpdateUrl);
                    }
                    Add(answer, "GunIDs", m_Options.GunIds);
                    break;
                case "200":
                    // The activation switch (CheckSwitchFlag.CheckSwitch), switch type 0 (ScanCdk):
                    // the licence server always requires activation.
                    if (Field(request, "switchType") != "0")
                    {
                        goto default;
                    }
                    Add(answer, "result", SUCCESS);
                    Add(answer, "SwitchFalg", 1);
                    break;
                case "1004":
                case "12":
                    // An activation code (ArGunImpl.InternalActiveHandle, BarcodeCam.DecodeQR sends
                    // OPType 1004; NetDefine's OPType.ScanCdk is 12): no code is ever valid here.
                    if (string.IsNullOrEmpty(Field(request, "code")))
                    {
                        goto default;
                    }
                    Add(answer, "result", INVALIDCODE);
                    break;
                default:
                    Add(answer, "result", INVALID_PARAMETER);
                    break;
            }
            return answer;
        }

        /// <summary>A plain sign-in: the account is the mobile number the request names.</summary>
        private static List<KeyValuePair<string, string>> SignIn(Dictionary<string, string> request)
        {
            List<KeyValuePair<string, string>> answer = new List<KeyValuePair<string, string>>();
            Add(answer, "result", SUCCESS);
            Add(answer, "mobileNumber", Field(request, "mobileNumber") ?? string.Empty);
            return answer;
        }

        /// <summary>The request's known session id, or null when it has none or one this server never gave.</summary>
        private string SessionOf(HttpListenerRequest request)
        {
            foreach (string cookie in (request.Headers["Cookie"] ?? string.Empty).Split(';'))
            {
                string[] pair = cookie.Trim().Split('=', 2);
                if (pair.Length == 2 && pair[0] == kSessionCookie && m_Sessions.ContainsKey(pair[1]))
                {
                    return pair[1];
                }
            }
            return null;
        }

        /// <summary>A JSON object of strings (SimpleJSON's text); numbers and booleans are taken as their text.</summary>
        private static Dictionary<string, string> ReadJson(string json)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new FormatException("not a JSON object");
                }
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    fields[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                }
            }
            return fields;
        }

        /// <summary>Crypt keeps its cipher state between calls, so requests take turns.</summary>
        private string WithCrypt(Func<Crypt, string> use)
        {
            lock (m_Crypt)
            {
                return use(m_Crypt);
            }
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static void Add(List<KeyValuePair<string, string>> answer, string name, object value)
        {
            answer.Add(new KeyValuePair<string, string>(name, value.ToString()));
        }

        private static string Show(IEnumerable<KeyValuePair<string, string>> fields)
        {
            return "{" + string.Join(" ", fields.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
    }
}
