/*
 * Runs request messages one at a time. MessageManager keeps a queue whose head is the message in
 * flight. A GAME message is sent through NetManager only when it reaches the head, and a waiting
 * view is shown while the queue is busy. Send starts a message at once only if the queue was
 * empty; ProcessNextMessage, called after the head finishes, drops it and starts the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    /// <summary>
    /// Static and pre-incremented before each NetManager send, so the first message goes out with
    /// sequence 1.
    /// </summary>
    private static uint m_uiSequence  = 0;

    static MessageManager _instance = null;
    
    // 当前正在处理的消息
    private Queue<Message> m_queueMessage = new Queue<Message>();

    public static MessageManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The most recently awakened component becomes Instance; before any Awake runs, Instance is
    /// null.
    /// </summary>
    void Awake()
    {
        _instance = this;
        ArGunDontDestroy dontDestroy =  gameObject.GetComponent<ArGunDontDestroy>();
        if(!dontDestroy)
        {
            gameObject.AddComponent<ArGunDontDestroy>();
        }
    }
    // * desc   发送消息
    public void Send(Message _message)
    {
        // An empty queue means nothing is in flight, so this message becomes the head and starts
        // now. Otherwise it waits, and its bShowWaitiingUI flag is never checked.
        if ( 0 == m_queueMessage.Count )
        {
            if (_message.bShowWaitiingUI)
            {
                OpenWaitingUI();
            }
            m_queueMessage.Enqueue(_message);

            if (MESSAGE_TYPE.GAME == _message.eMessageType)
            {
                NetManager.Instance.Send(_message, ++m_uiSequence);
            }
        }
        else
        {
            Debug.Log("Temp Enqueue message");
            m_queueMessage.Enqueue(_message);
        }
    }

    // * desc   清空所有待发送消息
    public void ClearMessagequeue()
    {
        m_queueMessage.Clear();
    }

    // * desc   发送下一个消息
    public void ProcessNextMessage()
    {
        // Call this once per finished head message; Queue.Dequeue throws InvalidOperationException
        // on an empty queue, for example after ClearMessagequeue.
        m_queueMessage.Dequeue();

        if (0 == m_queueMessage.Count)
        {
            CloseWaitingUI();
        }
        else
        {
            // Peek leaves the next message at the head, so it stays in flight until the following
            // ProcessNextMessage call.
            Message message = m_queueMessage.Peek();
            if (MESSAGE_TYPE.GAME == message.eMessageType)
            {
                NetManager.Instance.Send(message, ++m_uiSequence);
            }
        }
    }

    public void OpenWaitingUI()
    {
        // The waiting view goes in the NGUI root, which the first scene makes a frame after the start.
        if (GameObject.FindGameObjectWithTag("UIRoot") != null)
        {
            Singleton<ViewManager>.Instance.OpenView(ViewType.WaitLoadView, false, false);
        }
    }

    public void CloseWaitingUI()
    {
        BaseView waitView = Singleton<ViewManager>.Instance.GetView(ViewType.WaitLoadView);
        if (waitView != null)
        {
            waitView.CloseView();
        }
    }


    // * 处理错误
    public void ProcessException(Message _message)
    {

        // The message stays in the queue here. Only the waiting view is closed, and the warning is
        // skipped when ShowErrMsg is false.
        CloseWaitingUI();

        if (!_message.ShowErrMsg)
        {
            return;
        }

        Debug.LogWarning(_message.eResponseID + " Exception: " + _message.Result);

    }
}

public class Message
{
    private MESSAGE_TYPE m_eMessageType;                      // 消息类型
    private MESSAGE_ID m_eRequestID;                         // 消息请求ID
    private MESSAGE_ID m_eResponseID;                        // 消息响应ID
    private string m_strRequestURL;                          // 消息URL
    private bool m_bShowWaitingUI = true; 
	private bool m_needNetWork = false;
	private bool m_ShowErrMsg = true;
    protected delegateOnResponse m_OnResponse = null;

    public RESULT_TYPE Result = RESULT_TYPE.DEFAULT_ERROR;
    public Dictionary<string, string> m_dicParameters;


    // *desc  消息构造函数
    public Message(MESSAGE_ID _eRequestID, MESSAGE_ID _eResponseID, string _strRequestURL, Dictionary<string, string> _parameters, delegateOnResponse onResponse)
    {
		// Every message built by this constructor is GAME, and the private field has no setter, so
		// MessageManager sends it when it reaches the head.
		m_eMessageType = MESSAGE_TYPE.GAME ;
        m_eRequestID = _eRequestID;
        m_eResponseID = _eResponseID;
        m_strRequestURL = _strRequestURL;
        m_dicParameters = _parameters;
        m_OnResponse = onResponse;
    }

    // * get消息类型
    public MESSAGE_TYPE eMessageType
    {
        get { return m_eMessageType; }
    }

    // * get请求消息ID
    public MESSAGE_ID eRequestID
    {
        get { return m_eRequestID; }
    }

    // * get响应消息ID
    public MESSAGE_ID eResponseID
    {
        get { return m_eResponseID; }
    }

    // * get请求消息URL
    public string strRequestURL
    {
        get { return m_strRequestURL; }
    }

    public bool bShowWaitiingUI
    {
        get { return m_bShowWaitingUI; }
        set { m_bShowWaitingUI = value; }
    }
	
	public bool NeedNetWork
    {
        get { return m_needNetWork; }
        set { m_needNetWork = value; }
    }

	 public bool ShowErrMsg
    {
        get { return m_ShowErrMsg; }
        set { m_ShowErrMsg = value; }
    }

    // *desc 处理响应, 数据结构请看与业务靠的最近的地方
    // *name _parameters  响应数据
    public virtual bool ProcessResponse(Dictionary<string, string> _parameters)
    {
        // The code is read from the response only while Result still holds DEFAULT_ERROR, so a
        // value set beforehand is kept. A missing "result" key throws KeyNotFoundException, and
        // non-numeric text throws FormatException.
        if (Result == RESULT_TYPE.DEFAULT_ERROR)
        {
            Result = (RESULT_TYPE)Convert.ToInt32(_parameters["result"]);
        }
        // Without a callback, false is returned.
        if (m_OnResponse != null)
        {
            return m_OnResponse(this);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns false in this class; it is virtual, so subclasses may give JSON responses their own
    /// handling.
    /// </summary>
    public virtual bool ProcessResponse(string _strJson)
    {
        return false;
    }

}
