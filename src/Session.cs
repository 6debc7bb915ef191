using System.Collections.Generic;

/// <summary>
/// The game server's session: the ASP.NET_SessionId that a reply sets, sent back with later
/// requests as their Cookie header.
/// </summary>
public class Session : Singleton<Session>
{
    private const string kCookieHeader = "Cookie";

    public Dictionary<string, string> SessionCookie { get; } = new Dictionary<string, string>();

    public bool SessionCookieIsSet
    {
        get { return SessionCookie.ContainsKey(kCookieHeader); }
    }

    public void ClearSessionCookie()
    {
        SessionCookie.Clear();
    }

    public void SetSessionCookie(string sessionId)
    {
        SessionCookie[kCookieHeader] = "ASP.NET_SessionId=" + sessionId;
    }
}
