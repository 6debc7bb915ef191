using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;
using System.Xml;
using System.IO;
using UnityEngine.UI;
using System.IO.Compression;


public class NetManager : MonoBehaviour
{
	public enum SERVER_TYPE
	{
		debug = 0,
		develop,
		release,
	}

    /// <summary>
    /// Indexed by the integer value of ServerType in Awake, so the order must follow the enum:
    /// debug (0) picks the first entry, develop (1) the second and release (2) the third.
    /// </summary>
    string[] m_strGameURLs	= {
									"http://localhost:50417/Services/",
									"http://192.168.1.153:8081/Services/",
									"http://203.0.113.74:8000/services/",
                                  };

	private string m_strGameURL	= string.Empty;
	public string StrGameURL;

	public string StrUpdateURL;

	private static NetManager _instance = null;

	public string m_strServerName = "Dev";	
	public SERVER_TYPE ServerType = SERVER_TYPE.release;
	public string DeviceID = string.Empty;
    /// <summary>
    /// Records the sequence number of the latest request passed to the public Send.
    /// </summary>
    private uint m_uiLastMessageSeq = 0;

	public static NetManager Instance
	{
		get { return _instance; }
	}

	private Crypt m_Crypt = new Crypt();

	public StringBuilder m_strBuilder = new StringBuilder();

	void Awake()
	{
		_instance = this;

		// The base URL is chosen once here, so changing ServerType after Awake does not redirect
		// requests.
		m_strGameURL = m_strGameURLs[(int)ServerType];

		ArGunDontDestroy dont	= gameObject.GetComponent<ArGunDontDestroy>();
		if(!dont)
		{
			gameObject.AddComponent<ArGunDontDestroy>();
		}
	}

	void Start()
	{
        // In non-debug builds the hardware identifier always replaces DeviceID; in debug builds an
        // inspector-set value is kept unless it is empty.
        if (!Debug.isDebugBuild || (Debug.isDebugBuild && DeviceID == string.Empty))
        {
            DeviceID = SystemInfo.deviceUniqueIdentifier;
        }

	}

    public string Encrypt(string input)
	{
		return m_Crypt.Encrypt256(input);
	}

	public string Decrypt(string input)
	{
		return m_Crypt.Decrypt256(input);
	}

	/// <summary>
	/// Packs message_seq plus every message parameter into one JSON object, encrypts the text and
	/// posts it as the single request_data form field.
	/// </summary>
	public void Send(Message _message, uint _uiMessageSeq)
	{
		WWWForm form = new WWWForm();

		JSONClass requestDataClass = new JSONClass();
		requestDataClass.Add("message_seq", _uiMessageSeq.ToString());

		if(_message.m_dicParameters != null)
		{
			foreach(KeyValuePair<string,string> pair in _message.m_dicParameters)
			{
				requestDataClass.Add(pair.Key, pair.Value);
			}
		}

        m_uiLastMessageSeq = _uiMessageSeq;

		string jsonString = requestDataClass.ToString();
		string strEncryptData = Encrypt(jsonString);
		form.AddField("request_data", strEncryptData);

		StartCoroutine(Send(_message, form));
	}

	private IEnumerator Send(Message _message, WWWForm _wwwForm)
	{
		WWW www = null;
        
        // Before a session exists the form is posted as is; afterwards the raw form bytes are sent
        // with the stored session cookie as headers.
        if(Session.Instance.SessionCookieIsSet == false)
		{
			www = new WWW(m_strGameURL + _message.strRequestURL, _wwwForm);
		}
		else
		{
			www = new WWW(m_strGameURL + _message.strRequestURL, _wwwForm.data, Session.Instance.SessionCookie);
		}

		yield return www;

		if (www.error == null)
		{
			// The session ID is captured only when none is stored. For example,
			// "ASP.NET_SessionId=abc; path=/" splits into "ASP.NET_SessionId=abc" and " path=/";
			// the first matches after trimming and "abc" is stored.
			if(Session.Instance.SessionCookieIsSet == false)
			{
				Session.Instance.ClearSessionCookie();

				if(www.responseHeaders.ContainsKey("SET-COOKIE"))
				{
					// Several Set-Cookie headers come joined by ", ", so a comma also ends a token.
					char[] separator = {';', ','};
					string[] cookieString = www.responseHeaders["SET-COOKIE"].Split(separator);
					
					foreach (string cookie in cookieString)
					{
						if (String.IsNullOrEmpty(cookie))
							continue;
						
						string[] tokenData = cookie.Trim().Split('=');
						
						if(tokenData[0].Equals("ASP.NET_SessionId"))
						{
							Session.Instance.SetSessionCookie(tokenData[1]);
							break;
						}
					}
				}
			}

			OnReceive(www.text, _message);
		}
		else
		{
            char[] strDelimeter = {' '};
			// An error text such as "404 Not Found" yields "404"; only the listed codes are
			// logged, but every error still becomes NETWORK_ERROR.
			string[] codes = www.error.Split(strDelimeter);

			switch(codes[0])
			{
				case "400":
				case "404":
				case "410":
				case "403":
				case "405":
				case "406":
				case "408":
				case "409":
				case "500":
				case "501":
				case "505":
					Debug.Log("page error : " + codes[0]);
					break;
			}

			_message.Result = RESULT_TYPE.NETWORK_ERROR;
			OnReceive(www.error, _message);
		}
	}

	private void OnReceive(string _strResponse, Message _message)
	{
		Dictionary<string, string> dicResponse = new Dictionary<string, string>();

        // Failure results skip decryption: the exception handler runs, the queue advances, and the
        // message gets an empty dictionary.
        if (_message.Result == RESULT_TYPE.NETWORK_ERROR ||
			_message.Result == RESULT_TYPE.SESSION_END ||
			_message.Result == RESULT_TYPE.HACKING
			)
		{
            MessageManager.Instance.ProcessException(_message);

			MessageManager.Instance.ProcessNextMessage();
			_message.ProcessResponse(dicResponse);
			return;
		}

		_strResponse = Decrypt(_strResponse);
		
		StringReader reader = new StringReader(_strResponse);
		// Discards the first character of the decrypted text so the XML parser starts at the
		// second.
		reader.Read();

		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver stops the loader from fetching external DTDs or entities.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(reader);
		reader.Close();

		XmlNode root = xmlDoc.DocumentElement;
		// A missing message_id attribute or a non-numeric value throws here.
		MESSAGE_ID MessageID = (MESSAGE_ID)Int32.Parse(root.Attributes.GetNamedItem("message_id").Value);
		
		foreach (XmlNode node in root.ChildNodes)
		{
			// Each child element becomes a name-to-text entry; two children with the same name
			// make Dictionary.Add throw.
			dicResponse.Add(node.Name, node.InnerText);
		}

		// On a mismatched reply the queue is not advanced and ProcessResponse is not called.
		if (MessageID != _message.eResponseID)
		{
			_message.Result = RESULT_TYPE.INVALID_SEQUENCE;
			MessageManager.Instance.ProcessException(_message);
			return;
		}

		// The reply must contain a numeric result element, or this lookup or parse throws.
		_message.Result = (RESULT_TYPE)Int32.Parse(dicResponse["result"]);
		
		_message.m_dicParameters = dicResponse;
              
		// The handler's return value decides between moving to the next queued message and raising
		// an exception.
		if(_message.ProcessResponse(dicResponse))
		{
			MessageManager.Instance.ProcessNextMessage();
		}
		else
		{
			MessageManager.Instance.ProcessException(_message);
		}
	}
}
