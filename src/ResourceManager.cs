/*
 * Loads encrypted asset bundles from the persistent data folder, checks each file's SHA1 against a
 * registered hash, caches them by file ID and answers requests through callbacks; a second path
 * loads prefabs from the Resources folder. A bundle request maps a prefab path to a file ID, then
 * queues its registered dependencies as shared loads and the target last, all under one callback.
 * AddLoadingSequence keeps at most one pending LoadAssetBundleFile coroutine per file ID, and
 * OnBundleSeqLoadComplete calls a callback once its whole loader set is answered. Instantiated
 * bundle objects carry a ControlBundleResourceRefTracer so they can be released by GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;


/// <summary>
/// Holds, for one bundle file ID, the IDs of the bundles it depends on and, at the same index, each
/// dependency's short file name; the private RequestLoadBundle reads both lists by the same index,
/// so they must only grow together through AddDependency.
/// </summary>
[System.Serializable]
public class DataResourceDependecyInfo
{
	public string m_strFileID;	// 파일 ID
	public List<string> m_strDependecies = new List<string>();			// 참조하는 번들 리스트
	public List<string> m_strDependecyFiles = new List<string>();		// 참조하는 번들의 파일명

	public DataResourceDependecyInfo(string fileID)
	{
		m_strFileID = fileID;
	}

	/// <summary>
	/// A repeated ID is ignored, which keeps the two lists the same length; the short name comes
	/// from GetFileNameFromFileID, so the ID must contain a '.', e.g.
	/// 'x/Shaders/ShaderList.prefab.rim' stores 'ShaderList'.
	/// </summary>
	public void AddDependency(string fileID)
	{
		if (!m_strDependecies.Contains(fileID))
		{
			m_strDependecies.Add(fileID);

			string name = ResourceManager.Instance.GetFileNameFromFileID(fileID);
			m_strDependecyFiles.Add(name);
		}
	}
};

/// <summary>
/// Wraps one loaded object with a reference count that Bind raises and Release lowers.
/// </summary>
[System.Serializable]
public class DataSharedResource
{
	[SerializeField]
	protected Object	m_Resource = null;
	[SerializeField]
	protected int		m_iRefCnt = 0;

	public DataSharedResource(Object resource)
	{
		m_Resource = resource;
		m_iRefCnt = 0;
	}

	/// <summary>
	/// 로드한 리소스 
	/// </summary>
	public Object objResource
	{
		get { return m_Resource; }
	}

	#region Access Method
	public string name
	{
		get
		{
			return m_Resource.name;
		}
	}
	#region Reference Count Check

	/// <summary>
	/// A null resource is only logged; the count still rises and null is returned.
	/// </summary>
	public Object Bind()
	{
		if (m_Resource == null)
		{
			Debug.LogError("null reference binding is not allowed");
		}

		m_iRefCnt++;
		return m_Resource;
	}

	public Object Get()
	{
		if (m_Resource == null)
		{
			Debug.LogError("null reference Get is not allowed");
		}

		return m_Resource;
	}

	/// <summary>
	/// Clamps at zero, so an extra Release after the count reaches 0 leaves it at 0 instead of
	/// going negative.
	/// </summary>
	public void Release()
	{
		m_iRefCnt--;
		if (m_iRefCnt <= 0)
		{
			m_iRefCnt = 0;
		}
	}
	public int iRefCnt
	{
		get
		{
			return m_iRefCnt;
		}
	}
	/// <summary>
	/// Clears the object and the count together; when the object is already null the count is left
	/// unchanged.
	/// </summary>
	public void Remove()
	{
		if (m_Resource != null)
		{
			m_Resource = null;
			m_iRefCnt = 0;
		}
	}
	#endregion
	#endregion
};

/// <summary>
/// One pending bundle request: the file ID, the asset name, whether the bundle is loaded as shared
/// (all assets) and whether it is static, plus the callback that owns the request.
/// </summary>
public class DataSequenceLoader
{
	public string						m_strFileID;                    // fileid
	public string						m_strResourceName;              // resourcename , 원하는 asset이름
    public System.Type                  m_type;
    public bool                         m_isShared;                     // shared bundle
    public bool                         m_isStatic;                     // true이면 리소스 해제 대상에서 제외된다 ( Unload 대상 ,instantiate대상)
    public int                          m_iSeqeunceIndex;
	public ResourceLoadedDelegate		m_LoadedCallBackMethod;			// 로딩완료시의 호출 함수

	public DataSequenceLoader(string strFileID, string strResourceName, System.Type type, bool isShared, bool isStatic, ResourceLoadedDelegate callBackMethod)
	{
		m_strFileID = strFileID;
		m_strResourceName = strResourceName;
		m_type = type;
		m_isShared = isShared;
		m_isStatic = isStatic;
		m_LoadedCallBackMethod = callBackMethod;

		// The callback must not be null or GetHashCode throws; every loader made with the same
		// callback gets the same index.
		m_iSeqeunceIndex = m_LoadedCallBackMethod.GetHashCode();
	}
};



/// <summary>
/// 리소스 매니저
/// </summary>
public class ResourceManager : MonoSingleton<ResourceManager>
{
	#region Variables

    #region Resource Root path
    /// <summary>
    /// Ends with '/' after Init, so a file ID can be appended directly to form the on-disk path,
    /// e.g. persistentDataPath + '/' + 'DownloadedBundles/Resources/Android/x.rim'.
    /// </summary>
    public string m_strAppPath;					// 다운로드 Root Directory
    protected string m_strCurrentResourceRoot;	// 리소스의 루트 폴더( 플랫폼에 따라 다르다.)
    protected string m_strCurrentResourceRootFullPath; // 리소스 루트 폴더의 전체 경로
    public PLAFORM_ENV eDEVPlaformEnv;
    /// <summary>
    /// Marker searched for by GetFileIDFromBundleResourcePath; everything after its last occurrence
    /// in a path becomes the relative part of the file ID.
    /// </summary>
    public string strResourceRootDir = "Resources/";
	public string strResourceRootDir_Android = "Resources/Android/";
	public string strResourceRootDir_iPhone = "Resources/iPhone/";
	public string strResourceRootDir_editor = "Assets/BundleResources/";

    /// <summary>
    /// Prefix that Init puts in front of the platform roots and AddChecksum puts in front of
    /// checksum keys, so checksum keys and file IDs share the same form.
    /// </summary>
    public string strClientResourceRootDir = "DownloadedBundles/";
    #endregion


    #region Cache Resource
    // 캐싱된 Request 보관함.
    protected Dictionary<string, DataAssetBundle> m_dicCachedResourceMap = new Dictionary<string, DataAssetBundle>();

	// 현재 로드된 Assetbundle 리스트 (UnloadUnusedAssets등으로 unlad된 번들 정보를 찾아서, DataAssetBundle을 클리어하는 작업에서 사용한다.)
	public List<DataAssetBundle> CacheResources = new List<DataAssetBundle>();
	#endregion
	// 번들 dependency 정보 보관함.
	protected Dictionary<string, DataResourceDependecyInfo> m_dicResDependecyMap = new Dictionary<string, DataResourceDependecyInfo>();

	// resouce 파일이름만 가진 맵
	private Dictionary<string, List<string>> ResRefs = new Dictionary<string, List<string>>();

	// 처음 요청한 데이터 : 데이터에 따른 시퀀스 로더 정보
	protected Dictionary<ResourceLoadedDelegate, List<DataSequenceLoader>> m_BundleSeqLoadSet = new Dictionary<ResourceLoadedDelegate, List<DataSequenceLoader>>();		// 진행하는 요청리스트

	// 로딩 될 번들 정보
	protected Dictionary<string, DataSequenceLoader> m_BundleLoadingList = new Dictionary<string, DataSequenceLoader>();

    // hash map
    protected Dictionary<string, string> m_dicResourceChecksum = new Dictionary<string, string>();

	/// <summary>
	/// Decrypts the raw file bytes after the checksum passes and before AssetBundle.LoadFromMemory.
	/// </summary>
	protected Crypt m_Crypt = new Crypt();

	#endregion

    /// <summary>
    /// Scratch buffer shared by GetFileIDFromBundleResourcePath and LoadAssetBundleFile; each user
    /// clears it, fills it and reads it with no yield in between, so uses never interleave.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder();
    #region Unity methods
    public string AppPath
    {
        get { return m_strAppPath; }
    }

    protected override void Init()
	{
		base.Init();
		// Prefixes the platform roots, e.g. 'Resources/Android/' becomes
		// 'DownloadedBundles/Resources/Android/'; the current root is then taken from the Android
		// entry.
		strResourceRootDir_Android = strClientResourceRootDir + strResourceRootDir_Android;
		strResourceRootDir_iPhone = strClientResourceRootDir + strResourceRootDir_iPhone;
		m_strAppPath = Application.persistentDataPath + "/";
		m_strCurrentResourceRoot = strResourceRootDir_Android;
		m_strCurrentResourceRootFullPath = Path.Combine(m_strAppPath, m_strCurrentResourceRoot);
	}

    #endregion

    #region Public Methods

    /// <summary>
    /// 공유 번들 Load
    /// </summary>
    /// <param name="cbMethod"></param>
    public void PrepareGlobalResources(ResourceLoadedDelegate cbMethod)
    {
		// Loaded as a shared, static bundle, so LoadAllAssets is used and the request is answered
		// through cbMethod like any other.
		RequestLoadSharedBundle("Assets/BundleResources/Shaders/ShaderList.prefab", "ShaderList", typeof(GameObject), true, cbMethod);		// shader 담은 번들 
    }

	/// <summary>
	/// Resources-folder path: the prefab path is cut to what lies between the last 'Assets/' and
	/// '.prefab', e.g. 'Assets/Prefabs/UI/Hud.prefab' gives 'Prefabs/UI/Hud', the form
	/// Resources.Load takes. The path must contain '.prefab' or Substring throws.
	/// </summary>
	public void RequestLoadBundle(FileIdType fileIdType, string strResourceName, ResourceLoadedDelegate callBackMethod)
	{
		if (strResourceName.Equals("#")) return;

		string filePath = ConstHelper.GetPrefabFileId(fileIdType, strResourceName);

		int start = filePath.LastIndexOf("Assets/");
		string bundleResourcePath = filePath.Substring(start + "Assets/".Length);

		int end = bundleResourcePath.LastIndexOf(".prefab");
		string resourceName = bundleResourcePath.Substring(0, end);

		// add
		if (!m_RequestMap.ContainsKey(callBackMethod))
		{
			m_RequestMap.Add(callBackMethod, new List<string>());
		}

		m_RequestMap[callBackMethod].Add(resourceName);

		// Each call starts a coroutine, but only the first to run finds the callback's entry;
		// later ones find it removed and do nothing, so the callback fires once per batch.
		StartCoroutine(RequestFromResources(callBackMethod));
	}
	#region Test Code
	/// <summary>
	/// Test용
	/// Resources폴더의 prefab을 읽어 오도록 수정
	/// </summary>
	/// <param name="fileIdType"></param>
	/// <param name="resName"></param>
	/// <param name="isKeepTransf"></param>
	/// <returns></returns>
	public GameObject InstBundleRes(FileIdType fileIdType, string resName, bool isKeepTransf = false)
	{
		// Synchronous variant: strips every 'Assets/' and '.prefab' from the path and loads with
		// Resources.Load, bypassing m_dicCachedMap.
		string prefabFileId = ConstHelper.GetPrefabFileId(fileIdType, resName);
		string replacedFileId = prefabFileId.Replace("Assets/", string.Empty).Replace(".prefab", string.Empty);

		GameObject prefab = Resources.Load<GameObject>(replacedFileId);

		// With isKeepTransf the prefab's own position and rotation are passed explicitly to
		// Instantiate.
		if (!isKeepTransf)
			return Instantiate(prefab);
		else
			return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
	}

	IEnumerator RequestFromResources(ResourceLoadedDelegate callBackMethod)
	{
		// Waiting one frame lets other RequestLoadBundle calls in the same frame join this
		// callback's list first.
		yield return null;

		if (m_RequestMap.ContainsKey(callBackMethod))
		{
			int numResources = m_RequestMap[callBackMethod].Count;
			for (int i = 0; i < numResources; ++i)
			{
				string resourceName = m_RequestMap[callBackMethod][i];
				// Names already cached are skipped; a failed Resources.Load still stores null,
				// which InstantiateBundleResource later reports.
				if (!m_dicCachedMap.ContainsKey(resourceName))
				{
					m_dicCachedMap.Add(m_RequestMap[callBackMethod][i], Resources.Load<GameObject>(m_RequestMap[callBackMethod][i]));
				}
			}

			m_RequestMap[callBackMethod].Clear();
			m_RequestMap.Remove(callBackMethod);

			// The callback gets empty strings and null, since assets are fetched afterwards by
			// name from m_dicCachedMap.
			callBackMethod(string.Empty, string.Empty, null);
		}
	}

	/// <summary>
	/// Rebuilds the same trimmed name as RequestLoadBundle to look up m_dicCachedMap, so it returns
	/// null until that request's coroutine has run.
	/// </summary>
	public GameObject InstantiateBundleResource(FileIdType fileIdType, string strResourceName)
	{
		string filePath = ConstHelper.GetPrefabFileId(fileIdType, strResourceName);

		int start = filePath.LastIndexOf("Assets/");
		string bundleResourcePath = filePath.Substring(start + "Assets/".Length);

		int end = bundleResourcePath.LastIndexOf(".prefab");
		string resourceName = bundleResourcePath.Substring(0, end);

		if (string.IsNullOrEmpty(strResourceName) || strResourceName.Equals("#") || !m_dicCachedMap.ContainsKey(resourceName))
			return null;

		if (m_dicCachedMap[resourceName] == null)
		{
			Debug.LogError(resourceName + " be not loaded");
			return null;
		}

		return Instantiate<GameObject>(m_dicCachedMap[resourceName]);
	}

	private Dictionary<string, GameObject> m_dicCachedMap = new Dictionary<string, GameObject>();
	#endregion

	/// <summary>
	/// Goes through the bundle path instead of Resources, as a non-static GameObject request.
	/// </summary>
	public void PreRequestLoadBundle(FileIdType fileIdType, string strResourceName, ResourceLoadedDelegate callBackMethod)
	{
		string filePath = ConstHelper.GetPrefabFileId(fileIdType, strResourceName);
		RequestLoadBundle(filePath, strResourceName, typeof(GameObject), false, callBackMethod);
	}

	Dictionary<ResourceLoadedDelegate, List<string>> m_RequestMap		// callmethd, resourcename으로 저장
		= new Dictionary<ResourceLoadedDelegate, List<string>>();

    /// <summary>
    /// 번들 Request
    /// </summary>
    /// <param name="strPath"></param>
    /// <param name="strResourceName"></param>
    /// <param name="type"></param>
    /// <param name="isStatic"></param>
    /// <param name="callBackMethod"></param>
    private void RequestLoadBundle(string strPath, string strResourceName, System.Type type, bool isStatic, ResourceLoadedDelegate callBackMethod)
    {
        // null 체크
        if (string.IsNullOrEmpty(strResourceName) || string.Equals(strResourceName, "#"))
            return;

        // target번들의 dependency 번들 Request
        string strFileID = this.GetFileIDFromBundleResourcePath(strPath);

        // Dependencies are queued first and marked shared, then the target non-shared, all under
        // the same callback, so the callback's loader set holds one loader per bundle and it is
        // answered only when the last of them completes.
        DataResourceDependecyInfo info = this.GetResDependencyInfo(strFileID);

		// dependency정보가 있는 번들 요청
        if (info != null)
        {
            for (int i = 0; i < info.m_strDependecies.Count; i++)
            {
                this.AddLoadingSequence(info.m_strDependecies[i], info.m_strDependecyFiles[i], type, true, isStatic, callBackMethod);
            }
        }

		AddLoadingSequence(strFileID, strResourceName, type, false, isStatic, callBackMethod);
    }

	/// <summary>
	/// Reads from an already loaded bundle without binding, so no tracer is attached; returns null
	/// when the bundle is not cached.
	/// </summary>
	public Object LoadFromCache(string strFilePath, string strResourceName)
	{
		string strFileID = GetFileIDFromBundleResourcePath(strFilePath);
		if (m_dicCachedResourceMap.ContainsKey(strFileID))
		{
			return m_dicCachedResourceMap[strFileID].GetResource(strResourceName);
		}

		return null;
	}

	/// <summary>
	/// AssetBundle에서 Load된 리소스 Prefab을 통한 Instantiate
	/// 
	/// strFileID			Resource가 로드된 AssetBundle의 ID (Path)
	/// strResourceName		AssetBundle에 포함된 Asset 파일의 Full Path
	/// vPos				생성 위치
	/// qRot				생성 방향
	/// </summary>
	/// <param name="strFileID"></param>
	/// <param name="strResourceName"></param>
	/// <returns></returns>
	public GameObject InstantiateBundleResource(string strFileID, string strResourceName, Vector3 vPos, Quaternion qRot, bool isFilePath = true)
	{
		// With isFilePath the first argument is a prefab path and is turned into a file ID the
		// same way requests do.
		if (isFilePath)
		{
			// convert path to fileid
			strFileID = GetFileIDFromBundleResourcePath(strFileID);
		}

		if (m_dicCachedResourceMap.ContainsKey(strFileID))
		{
			Object prefab = m_dicCachedResourceMap[strFileID].BindResource(strResourceName);
			GameObject go = Instantiate(prefab, vPos, qRot) as GameObject;

			// The tracer records the file ID and asset name so ReleaseResource(GameObject) and
			// RemoveResource(GameObject) can find the bundle from the object alone.
			ControlBundleResourceRefTracer autoReturn = go.AddComponent<ControlBundleResourceRefTracer>();
			autoReturn.Initialize(strFileID, strResourceName, this);

			return go;
		}

		return null;
	}

	/// <summary>
	/// Places the clone at the origin with no rotation.
	/// </summary>
	private GameObject InstantiateBundleResource(string strFileID, string strResourceName, bool isFullFilePath = true)
	{
		return InstantiateBundleResource(strFileID, strResourceName, Vector3.zero, Quaternion.identity, isFullFilePath);
	}

	/// <summary>
	/// Takes a prefab path, not a file ID, and drops the whole bundle from the cache.
	/// </summary>
	public void RemoveResource(string strFileID)
	{
		strFileID = GetFileIDFromBundleResourcePath(strFileID);
		RemoveResourceFromCache(strFileID);
	}

	/// <summary>
	/// Removes the entire bundle behind the object, not just its reference; the warning is also
	/// logged when the tracer reports it was already released.
	/// </summary>
	public void RemoveResource(GameObject go)
	{
		ControlBundleResourceRefTracer refTrace = go.GetComponent<ControlBundleResourceRefTracer>();
		if (refTrace != null && !refTrace.bReleased)
		{
			RemoveResourceFromCache(refTrace.strFileID);
		}
		else
		{
			Debug.LogWarning(go.name + " does not have ControlBundleResouceRefTracer. this is not a managed resource object");
		}
	}

	/// <summary>
	/// Releases the object's one asset through its bundle; objects without a tracer or already
	/// released only log a warning.
	/// </summary>
	public void ReleaseResource(GameObject go)
	{
		ControlBundleResourceRefTracer refTrace = go.GetComponent<ControlBundleResourceRefTracer>();
		if (refTrace != null && !refTrace.bReleased)
		{
			ReleaseResource(refTrace.strFileID, refTrace.strResourceName);
		}
		else
		{
			Debug.LogWarning(go.name + " does not have ControlBundleResouceRefTracer. this is not a managed resource object");
		}
	}

	/// <summary>
	/// 사용하지 않는 번들 리소스 해제
	/// 해제된 번들이 있으면 UnloadUnusedAssetsBundles()를 다시 호출한 뒤 Resources.UnloadUnusedAssets();
	/// </summary>
	public void UnloadUnusedAssetsBundles()
	{
		// Keys are collected first and removed after the loop because a Dictionary cannot change
		// while it is enumerated. The method calls itself again whenever a pass removed something,
		// so it stops only after a pass removes nothing, and Resources.UnloadUnusedAssets runs
		// once for every pass on the way back.
		bool isReloop = false;
		//로드된 번들 리스트 중 UnloadUnusedResource에서 true가 반환된 번들 캐시에서 제거(StaticBundle제외)
		List<string> deleteFileIdentifier = new List<string>();
		foreach(KeyValuePair<string, DataAssetBundle> bundle in m_dicCachedResourceMap)
		{ 
			if(bundle.Value.UnloadUnusedResource())
			{
				CacheResources.Remove(bundle.Value);
				deleteFileIdentifier.Add(bundle.Key);
			}
		}

		foreach(string fileIdentifier in deleteFileIdentifier)
		{
			m_dicCachedResourceMap.Remove(fileIdentifier);
			isReloop = true;
		}

		if (isReloop) UnloadUnusedAssetsBundles();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Only a bundle whose UnloadUnusedResource returns true is dropped, and only then are its
	/// registered dependencies visited, with isFilePath false since they are already file IDs; a
	/// dependency that returns false is kept and its own dependencies are not visited.
	/// </summary>
	public void UnloadAssetsBundles(string strFileID, bool isFilePath = false)
	{
		bool isReloop = false;

		if (isFilePath) strFileID = GetFileIDFromBundleResourcePath(strFileID);

		DataAssetBundle bundle = null;
		if (m_dicCachedResourceMap.TryGetValue(strFileID, out bundle))
		{
			if(bundle.UnloadUnusedResource())
			{
				CacheResources.Remove(bundle);
				m_dicCachedResourceMap.Remove(strFileID);
				isReloop = true;
			}
		}

		if(isReloop)
		{
			//(해당 번들의) dependency 정보 리스트에서 번들을 찾아서, UnloadAssetsBundles함수 재귀 호출하여 해당 번들도 unload함수 호출
			DataResourceDependecyInfo info = GetResDependencyInfo(strFileID);
			if (info != null)
			{
				for (int i = 0; i < info.m_strDependecies.Count; i++)
				{
					UnloadAssetsBundles(info.m_strDependecies[i], false);
				}
			}
		}
	}

	/// <summary>
	/// Bundles for which UnloadAssetExceptStatic returns false stay in m_dicCachedResourceMap, yet
	/// CacheResources is emptied at the end regardless.
	/// </summary>
	public void UnloadAllAssetsExceptStaticAssets()
	{
		List<string> deleteFileIdentifier = new List<string>();
		foreach (KeyValuePair<string, DataAssetBundle> bundle in m_dicCachedResourceMap)
		{
			if (bundle.Value.UnloadAssetExceptStatic())
			{
				CacheResources.Remove(bundle.Value);
				deleteFileIdentifier.Add(bundle.Key);
			}
		}

		foreach (string fileIdentifier in deleteFileIdentifier)
		{
			m_dicCachedResourceMap.Remove(fileIdentifier);
		}

		Resources.UnloadUnusedAssets();
		CacheResources.Clear();
	}

	// 게임이 리셋 될때 캐싱할 필요가 없는 것들은 메모리를 비우고 캐싱하고 있어야 할 데이터들만 남겨준다.
	public void OnGameReset()
	{
		// Clearing both request maps means a load coroutine still running finds no entry in
		// OnBundleSeqLoadComplete and returns without calling anyone.
		UnloadAllAssetsExceptStaticAssets();
		m_BundleLoadingList.Clear();
		m_BundleSeqLoadSet.Clear();
	}
    #endregion

    #region Checksum & Dependency info

    /// <summary>
    /// Builds the key as strClientResourceRootDir plus the registered ID, e.g.
    /// 'Resources/Android/ui/hud.rim' is stored as
    /// 'DownloadedBundles/Resources/Android/ui/hud.rim', the form file IDs take. Dictionary.Add
    /// throws on a duplicate key, so ClearChecksumList must run before registering the same list
    /// again.
    /// </summary>
    public void AddChecksum(DataResourceIDInfo dataChecksum)
    {
		var strFileID = dataChecksum.m_strFileID;
		var lastIndex = strFileID.LastIndexOf("/");
		var fileName = strFileID.Substring(lastIndex + 1, strFileID.Length - lastIndex - 1);
		strFileID = strFileID.Substring(0, lastIndex + 1);
		strFileID = strClientResourceRootDir + strFileID + fileName;
        m_dicResourceChecksum.Add(strFileID, dataChecksum.m_strHash);
    }

    public void ClearChecksumList()
    {
        m_dicResourceChecksum.Clear();
    }

    public void ClearDependencyInfo()
    {
        m_dicResDependecyMap.Clear();
    }

    // unLoad on Shared AssetBundle
    public void ReleaseSharedBundle(string strFileID)
    {
        // Releases one reference on each dependency bundle of the given ID; the bundle of that ID
        // itself is not released here.
        DataResourceDependecyInfo info = this.GetResDependencyInfo(strFileID);
        if (info != null)
        {
            for (int i = 0; i < info.m_strDependecies.Count; i++)
            {
                this.ReleaseResource(info.m_strDependecies[i]);
            }
        }
    }

    /// <summary>
    /// Also builds the reverse map ResRefs, from dependency ID to the IDs that use it. That part
    /// runs on every call, even when the forward entry already existed, so registering the same
    /// info twice lists its ID twice.
    /// </summary>
    public void AddResDependencyInfo(DataResourceDependecyInfo info)
    {
        if (!m_dicResDependecyMap.ContainsKey(info.m_strFileID))
        {
            m_dicResDependecyMap.Add(info.m_strFileID, info);
        }

        for (int i = 0; i < info.m_strDependecies.Count; i++)
        {
            if (!ResRefs.ContainsKey(info.m_strDependecies[i]))
                ResRefs.Add(info.m_strDependecies[i], new List<string>() { info.m_strFileID });
            else
                ResRefs[info.m_strDependecies[i]].Add(info.m_strFileID);
        }
        
    }

    #endregion

    #region Internal Methods


    /// <summary>
    /// Returns the SHA1 as BitConverter text, uppercase hex pairs joined by '-', so registered
    /// hashes must use that exact form to compare equal; returns null when the file does not exist.
    /// </summary>
    public static string GetFileHashingResult(string docPath)
    {
        FileInfo file = new FileInfo(docPath);
        if (file.Exists)
        {
            //Create the SHA1 hasher and hash the file.
            SHA1 mySHA1 = new SHA1CryptoServiceProvider();
            FileStream fileStream = file.OpenRead();
            byte[] hashValue = mySHA1.ComputeHash(fileStream);
            fileStream.Close();

            return System.BitConverter.ToString(hashValue);
        }

        return null;
    }

	/// <summary>
	/// 파일 ID로 파일 명만 따와서 반환한다.
	/// TitleScene/Resources/Android/FiveKingdoms/Js/DataMapMagicCricle/DataMapMagicCricle1.rim 같이 풀 경로가 파일 ID로 되어 있는 경우
	/// DataMapMagicCricle1 를 반환 한다.
	/// 파일 ID 의 구조 : path/file.ext
	/// </summary>
	/// <param name="strFileID"></param>
	/// <returns></returns>
    public string GetFileNameFromFileID(string strFileID)
    {
		// Cuts at the first '.', then keeps what follows the last '/', so a '.' in a folder name
		// would end the name early; the ID must contain a '.' or Substring throws.
		string separator = ".";
		string fileName = string.Empty;
        
        int index = strFileID.IndexOf(separator); // "."
        fileName = strFileID.Substring(0, index);

        separator = "/";
        index = fileName.LastIndexOf(separator); // "/"
        fileName = fileName.Substring(index + 1);

        return fileName;
    }

    public DataResourceDependecyInfo GetResDependencyInfo(string strFileID)
    {
        DataResourceDependecyInfo info = null;
        m_dicResDependecyMap.TryGetValue(strFileID, out info);

        return info;
    }

    /// <summary>
    /// Returns the same forward dependency entry as GetResDependencyInfo, not the reverse ResRefs
    /// map.
    /// </summary>
    public DataResourceDependecyInfo GetResRefInfo(string strFileID)
    {
        DataResourceDependecyInfo info = null;
        m_dicResDependecyMap.TryGetValue(strFileID, out info);

        return info;
    }

    #endregion

    #region Request Related Methods

    /// <summary>
    /// Only the file ID's first loader sits in m_BundleLoadingList, and a completion for an ID not
    /// in that list is ignored. Worked example: callback A asks for dependency D and target T, so
    /// A's set is [D, T]. D completes and leaves [T], so nothing is called; T completes, the set
    /// empties and A is called with T's ID, name and result. A callback therefore receives the
    /// arguments of whichever bundle finished last.
    /// </summary>
    public void OnBundleSeqLoadComplete(string strFileID, string strResourceName, Object res)
    {
        DataSequenceLoader info = null;
        if (!m_BundleLoadingList.TryGetValue(strFileID, out info)) return;
        m_BundleLoadingList.Remove(strFileID);

        if (info.m_LoadedCallBackMethod == null) return;

        List<DataSequenceLoader> loaderSet = null;

		if (m_BundleSeqLoadSet.TryGetValue(info.m_LoadedCallBackMethod, out loaderSet))
		{
			bool bRemove = loaderSet.Remove(info);
			if (bRemove && loaderSet.Count == 0)
			{
				m_BundleSeqLoadSet.Remove(info.m_LoadedCallBackMethod);
				info.m_LoadedCallBackMethod(strFileID, strResourceName, res);
				// Cleared so this loader cannot fire the callback a second time.
				info.m_LoadedCallBackMethod = null;
			}

		}
		else
		{
			Debug.LogError("OnBundleSeqLoadComplete resouce does not exist : " + strFileID + " " + strResourceName);
		}
		// A caller that asked for this bundle while it was loading has a loader for it in its
		// own set, and is answered the same way.
		foreach (ResourceLoadedDelegate callBack in new List<ResourceLoadedDelegate>(m_BundleSeqLoadSet.Keys))
		{
			// The keys are copied to a list because entries are removed while iterating; RemoveAll
			// also takes out several loaders for the same ID in one set at once.
			if (m_BundleSeqLoadSet.TryGetValue(callBack, out loaderSet) && loaderSet.RemoveAll(loader => loader.m_strFileID == strFileID) > 0 && loaderSet.Count == 0)
			{
				m_BundleSeqLoadSet.Remove(callBack);
				callBack(strFileID, strResourceName, res);
			}
		}
    }
    #endregion


    #region FileIO
    /// <summary>
    /// 
    /// </summary>
    /// <param name="strFileID"></param>
    /// <returns></returns>
    public Object BindResource(string strFileID)
    {
        // Binds the bundle as a whole rather than one named asset; null when the ID is not cached.
        if (m_dicCachedResourceMap.ContainsKey(strFileID))
        {
            return m_dicCachedResourceMap[strFileID].BindResource();
        }

        return null;
    }

    /// <summary>
    /// Drops every resource, unloads the bundle with UnloadAsset(false) and removes it from both
    /// the map and CacheResources, so a later request reads the file again.
    /// </summary>
    private void RemoveResourceFromCache(string strFileID)
    {
		DataAssetBundle resourceInfo = null;
		if (m_dicCachedResourceMap.TryGetValue(strFileID, out resourceInfo))
		{
            resourceInfo.RemoveAllResources();
			resourceInfo.UnloadAsset(false);
			m_dicCachedResourceMap.Remove(strFileID);
            CacheResources.Remove(resourceInfo);
        }  
    }

    /// <summary>
    /// A file ID that is not cached is ignored without a message.
    /// </summary>
    private void ReleaseResource(string strFileID, string strResourceName)
    {
        DataAssetBundle resourceInfo = null;
        if (m_dicCachedResourceMap.TryGetValue(strFileID, out resourceInfo))
        {
            resourceInfo.ReleaseResource(strResourceName);
        }     
    }

    // AssetBundle Release - Internal
    private void ReleaseResource(string strFileID)
    {
		DataAssetBundle resourceInfo = null;
		if (m_dicCachedResourceMap.TryGetValue(strFileID, out resourceInfo))
		{
			resourceInfo.ReleaseResource();
		}
    }
    #endregion

    #region Asset Load Methods

    /// <summary>
    /// Only the path, ID, name and the two flags reach the coroutine; type and callBackMethod are
    /// not passed on, because the callback is found again through m_BundleLoadingList at
    /// completion.
    /// </summary>
    private void LoadAssetBundleByFileID(string strFileID, string strResourceName, System.Type type, bool isShared, bool isStatic, ResourceLoadedDelegate callBackMethod)
    {
        StartCoroutine(LoadAssetBundleFile(AppPath, strFileID, strResourceName, isShared, isStatic));
    }

	// Resource 읽어오기는 현재 지우고 Asset bundle만 읽어 오도록 한다.
    IEnumerator LoadAssetBundleFile(string docPath, string strFileID, string strResourceName, bool isShared, bool isStatic)
    {
        // Without this yield a cached, ready dependency could complete before the private
        // RequestLoadBundle queues the target, emptying the callback's set early and firing it too
        // soon. Three cases follow: the bundle is cached and ready, it is not cached, or it is
        // cached but not ready, in which case only the asset name is recorded and no completion
        // comes from here.
        yield return null;

        Object bundleAsset = this.GetResourceFromCache(strFileID, strResourceName);
        DataAssetBundle bundle = this.GetAssetBundleFromCache(strFileID);

        if (bundle != null && bundle.bReady)
        {
            // A ready bundle answers at once when the asset is found, or for a shared request even
            // with no single asset; a non-shared request whose asset is missing gets no completion
            // from this branch.
            if(bundleAsset != null || (bundleAsset == null && isShared))
            {
                this.OnBundleSeqLoadComplete(strFileID, strResourceName, bundleAsset);
            }
        }
        // Cache에 번들이 없는 경우
        else if (bundle == null)
        {
			strBuilder.Remove(0, strBuilder.Length);
			strBuilder.Append(docPath);
			strBuilder.Append(strFileID);
            // 실제 파일이 없는 경우
			if (!File.Exists(strBuilder.ToString()))
			{
				Debug.Log(strBuilder.ToString() + " is not exist");
				// A missing file is answered with null so the callback's loader set still drains.
				this.OnBundleSeqLoadComplete(strFileID, strResourceName, null);
				yield break;
			}

			FileStream file = File.OpenRead(strBuilder.ToString());

            byte[] bytesArray = new byte[file.Length];
            // Reads the whole file into memory first; the hash below opens the same file a second
            // time.
            file.Read(bytesArray, 0, (int)file.Length);

            // 로컬 리소스의 Checksum 비교
            string strClientChecksum = ResourceManager.GetFileHashingResult(strBuilder.ToString());
            string strServerChecksum = this.GetChecksum(strFileID);

            // The SHA1 of the stored file must match the hash registered through AddChecksum under
            // the same file ID; a missing entry yields an empty or null expected value, so the
            // load stops here and the request is answered with no resource.
            if (!strClientChecksum.Equals(strServerChecksum))
            {
                file.Close();

                Debug.LogError("CompareChecksum error : " + strBuilder.ToString());
                Debug.LogError("CompareChecksum strClientChecksum : " + strClientChecksum + " strServerChecksum : " + strServerChecksum);
                this.OnBundleSeqLoadComplete(strFileID, strResourceName, null);

                base.StopCoroutine("LoadAssetBundleFile");
                yield break;
            }

            // 번들 파일 닫기
            file.Close();

			byte[] bytes = m_Crypt.Decrypt256(bytesArray);
            // 요청 정보 추가
            if(m_dicCachedResourceMap.ContainsKey(strFileID))
            {
				m_dicCachedResourceMap[strFileID].RequestResource(strResourceName);
            }
            else
            {
				DataAssetBundle newBundle = new DataAssetBundle(strFileID, isStatic);
                newBundle.RequestResource(strResourceName);
				m_dicCachedResourceMap.Add(strFileID, newBundle);
                CacheResources.Add(newBundle);
            }

			AssetBundle assetBundle = AssetBundle.LoadFromMemory(bytes);
            // 필요정보
            if (!isShared)
            {
                Object asset = assetBundle.LoadAsset(strResourceName);
                if (asset == null)
                {
                    Debug.LogError(" abReq.assetBundle.Load() error " + strResourceName + " fileID " + strFileID);
                    // The bundle is unloaded and forgotten, so a later request loads it again.
                    assetBundle.Unload(true);
                    this.RemoveResourceFromCache(strFileID);
                    this.OnBundleSeqLoadComplete(strFileID, strResourceName, null);
                }
                else
                {
                    // On success the asset and the AssetBundle are handed to the cache entry; this
                    // method does not call OnBundleSeqLoadComplete on this branch.
                    bundle = this.GetAssetBundleFromCache(strFileID);
                    bundle.OnLoadingComplete(asset);
                    bundle.SetSharedAssetBundle(assetBundle);
                }
            }
            // 쉐어드 번들 정보
            else
            {
                Object[] assets = assetBundle.LoadAllAssets();
                if (assets == null)
                {
                    Debug.LogError(strResourceName + " Not found");
                }
                else
                {
                    bundle = this.GetAssetBundleFromCache(strFileID);
                    bundle.OnLoadingComplete(assets);
                    bundle.SetSharedAssetBundle(assetBundle);
                }
            }
			bytesArray = null;
        }
        else
        {
            // 로딩이 완료되지 않은 번들에 대한 Load
            bundle.RequestResource(strResourceName);
        }
        yield return null;
    }

    private string GetChecksum(string strFileID)
    {
        // TryGetValue overwrites the initial empty string with null when the ID has no checksum,
        // so the caller's Equals comparison then fails.
        string strVal = string.Empty;
        m_dicResourceChecksum.TryGetValue(strFileID, out strVal);

        return strVal;
    }

    private DataAssetBundle GetAssetBundleFromCache(string strFileID)
    {
        if (m_dicCachedResourceMap.ContainsKey(strFileID))
        {
            return m_dicCachedResourceMap[strFileID];
        }

        return null;
    }

    /// <summary>
    /// Asks the cached bundle for the named asset; null when the bundle is not cached.
    /// </summary>
    private Object GetResourceFromCache(string strFileID, string strResourceName)
    {
        if (m_dicCachedResourceMap.ContainsKey(strFileID))
        {
            return m_dicCachedResourceMap[strFileID].GetResource(strResourceName);
        }

        return null;
    }

    /// <summary>
    /// Skips the dependency lookup done by RequestLoadBundle and queues a single shared load.
    /// </summary>
    private void RequestLoadSharedBundle(string strPath, string strResourceName, System.Type type, bool isStatic, ResourceLoadedDelegate callBackMethod)
    {
        string strFileID = this.GetFileIDFromBundleResourcePath(strPath);
        this.AddLoadingSequence(strFileID, strResourceName, type, true, isStatic, callBackMethod);
    }

    private void AddLoadingSequence(string strFileID, string strResourceName, System.Type type, bool isShared, bool isStatic, ResourceLoadedDelegate callBackMethod)
    {
        // Only one pending load per file ID is kept; a second request for a bundle already in
        // flight only adds a loader to its callback's set, which that load answers too.
        bool isLoading = m_BundleLoadingList.ContainsKey(strFileID);

        // A loader is made even when the ID is already loading, so this callback's set counts it
        // and waits for that same load.
        DataSequenceLoader newInfo = new DataSequenceLoader(strFileID, strResourceName, type, isShared, isStatic, callBackMethod);
        if (!isLoading) m_BundleLoadingList.Add(strFileID, newInfo);

        List<DataSequenceLoader> loaderSet = null;
		if (!m_BundleSeqLoadSet.TryGetValue(callBackMethod, out loaderSet))
		{
			loaderSet = new List<DataSequenceLoader>();
			loaderSet.Add(newInfo);
			m_BundleSeqLoadSet.Add(callBackMethod, loaderSet);
		}
		else
		{
			loaderSet.Add(newInfo);
		}

		if (!isLoading) LoadAssetBundleByFileID(strFileID, strResourceName, type, isShared, isStatic, callBackMethod);
    }

    /// <summary>
    /// Maps a prefab path to a file ID: the part after the last 'Resources/' is put under the
    /// prefixed Android root with '.rim' appended. Example:
    /// 'Assets/BundleResources/Shaders/ShaderList.prefab' matches inside 'BundleResources/' and
    /// becomes 'DownloadedBundles/Resources/Android/Shaders/ShaderList.prefab.rim'. Init must have
    /// run so the root carries its prefix.
    /// </summary>
    private string GetFileIDFromBundleResourcePath(string strPath)
    {
        int index = strPath.LastIndexOf(strResourceRootDir);    // Resource root
		string tempPath = strPath.Substring(index + strResourceRootDir.Length);
		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append(strResourceRootDir_Android);
		strBuilder.Append(tempPath);
		strBuilder.Append(".rim");
		tempPath = strBuilder.ToString();

        return tempPath;
    }

    #endregion
}
