/*
 * Records which resource its GameObject came from and which ResourceManager it came through. When
 * the object is destroyed, it hands the object back to that manager at most once, guarded by
 * m_bReleased.
 */
using UnityEngine;

public class ControlBundleResourceRefTracer : MonoBehaviour 
{
	[SerializeField]
	protected string m_strFileID;
	[SerializeField]
	protected string m_strResourceName;
	//
	protected ResourceManager m_ResourceMgr = null;
	[SerializeField]
	protected bool m_bReleased = false;
	//
	public string strFileID
	{
		get
		{
			return m_strFileID;
		}
	}
	
	public string strResourceName
	{
		get
		{
			return m_strResourceName;
		}
	}
	
	public bool bReleased
	{
		get
		{
			return m_bReleased;
		}
	}
	
	public void Initialize(string strFileID, string strResourceName, ResourceManager resourceMgr)
	{
		m_strFileID = strFileID;
		m_strResourceName = strResourceName;
		m_ResourceMgr = resourceMgr;
		m_bReleased = false;
	}

	/// <summary>
	/// Nothing is released if Initialize was never called, because the manager reference is then
	/// null.
	/// </summary>
	void OnDestroy()
	{
		if ((m_ResourceMgr != null) && (m_bReleased == false))
		{
			m_ResourceMgr.ReleaseResource(gameObject);
			m_bReleased = true;
		}
	}
}
