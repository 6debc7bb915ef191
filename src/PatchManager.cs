/*
 * Brings local resource files in line with a server manifest. RequestServerAddress stores the
 * server URLs in NetManager, and StartUpdate then chains coroutines: version.xml supplies file
 * ids, hashes and the total size, and SharedBundleDependencyInfo.xml feeds dependency lists to
 * ResourceManager. Next the local client resource directory is scanned and each file hashed.
 * Changed files, and files the server lists but the device lacks, are queued and downloaded one at
 * a time. Any request error, or an empty queue, ends in OnAllBundleDownLoadComplete, which deletes
 * collected local .rim files the server did not list, fires the completion callback and resets the
 * per-run state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public class PatchManager : MonoSingleton<PatchManager> {
    /// <summary>
    /// Set by StartUpdate. Start-download receives the queued file count, download-complete
    /// receives the file id with files done and total, and update-complete fires at the end; all
    /// three are cleared when a run ends.
    /// </summary>
    protected Action<string, int, int> m_CBResourceDownloadComplete = null;
    protected Action m_CBResourceUpdateComplete = null;
    protected Action<int> m_CBResourceStartDownload = null;

    protected long m_TotalFileSize = 0;
    protected long m_CurrentDownloadedFileSize = 0;
    protected int m_iTotalBundleCount = 0;
    protected int m_iCurrentBundleIndex = 0;
    protected bool m_bRunUpdate = false;

    /// <summary>
    /// Shared scratch buffer. Each user clears it and takes ToString before any other user can run,
    /// which holds because coroutines resume on Unity's main thread.
    /// </summary>
    private StringBuilder strBuilder = new StringBuilder ();

    /// <summary>
    /// Both dictionaries are keyed by manifest NAMEID. m_dicRecentResourceInfo keeps every accepted
    /// entry for hash lookups. m_dicAdditionalUpdateResourceInfo starts as the same set and loses
    /// each id found on disk, so what remains are files with no local copy.
    /// </summary>
    protected Dictionary<string, DataResourceIDInfo> m_dicRecentResourceInfo = new Dictionary<string, DataResourceIDInfo>();
    protected Dictionary<string, DataResourceIDInfo> m_dicAdditionalUpdateResourceInfo = new Dictionary<string, DataResourceIDInfo>();
    protected List<string> m_listResourceDir = new List<string> ();
    /// <summary>
    /// Files still to download. The head stays queued while it downloads and is dequeued only after
    /// it has been written.
    /// </summary>
    protected Queue<DataPatchFileInfo> patchFileList = new Queue<DataPatchFileInfo>();
    /// <summary>
    /// Both lists hold full paths. RemoveUnuseFiles deletes the local entries that have no exact
    /// string match in the server list, so both lists must build their paths in the same form.
    /// </summary>
    protected List<string> m_listStrLocalFileList = new List<string>();
    protected List<string> m_listStrServerFileList = new List<string>();

    //请求服务器地址
    public void RequestServerAddress() {

        string xmlstr = string.Empty;

        string gameUrl = "http://localhost:58487/";
        string updateUrl = "http://localhost:58487/ralvevikPatch/";

        // Any server type other than these two keeps the initial defaults.
        switch (NetManager.Instance.ServerType) {
        case NetManager.SERVER_TYPE.develop: 
            gameUrl = "http://192.168.1.185:9090/";
            updateUrl = "http://192.168.1.185:9090/VallaTixPatch/";

            break;
        case NetManager.SERVER_TYPE.release: 
            gameUrl = "http://203.0.113.74:8088/";
            updateUrl = "http://203.0.113.74:8088/";
            break;
        }

        xmlstr = "<?xml version = '1.0' encoding = 'UTF-8' standalone = 'yes' ?>\r\n" +
            "                    <list>\r\n" +
            "                         <GameSvrAddress url = '" + gameUrl + "' />\r\n" +
            "                         <UpdateSvrAddress url = '" + updateUrl + "' />\r\n" +
            "                         <GameVersion version = '1.1.0' />\r\n" +
            "                    </list>";

        // The addresses pass through an inline XML document and are read back by XPath; a missing
        // node or attribute would give an empty URL.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlstr);
        NetManager.Instance.StrGameURL = GetXmlNodeAttrValue(xmlDoc, "//GameSvrAddress", "url");
        NetManager.Instance.StrUpdateURL = GetXmlNodeAttrValue(xmlDoc, "//UpdateSvrAddress", "url");
    }

    /// <summary>
    /// Only the first node matching the XPath is used. The result is an empty string when the node,
    /// its attributes or the named attribute is missing.
    /// </summary>
    private string GetXmlNodeAttrValue (XmlDocument xmlDoc, string xPath, string attrName) {
        string strValue = string.Empty;

        strBuilder.Remove (0, strBuilder.Length);
        strBuilder.AppendFormat (xPath);

        XmlNode node = xmlDoc.SelectSingleNode (strBuilder.ToString ());

        if (node != null) {
            XmlAttributeCollection xmlattrcol = node.Attributes;

            if (xmlattrcol != null) {
                XmlNode attrnode = xmlattrcol.GetNamedItem (attrName);

                if (attrnode != null) {
                    strValue = attrnode.Value;
                }
            }
        }

        return strValue;
    }

    /// <summary>
    /// All three callbacks are invoked without null checks along the flow, so callers pass non-null
    /// delegates. NetManager.StrUpdateURL must already be set, for example by RequestServerAddress.
    /// </summary>
    public void StartUpdate (Action<int> CBStartDownload, Action<string, int, int> CBResourceDownloadComplete, Action CBResourceUpdateComplete) {
        m_CBResourceDownloadComplete = CBResourceDownloadComplete;
        m_CBResourceUpdateComplete = CBResourceUpdateComplete;
        m_CBResourceStartDownload = CBStartDownload;
        m_bRunUpdate = true;

        CheckVersionXml ();
    }

    private void CheckVersionXml () {
        // The update URL and resource root are joined with Path.Combine under a fixed "Android/"
        // folder. The "?p=" query takes DateTime.Now.Millisecond, a value from 0 to 999, so
        // successive requests usually get different URLs.
        string strURL = Path.Combine (NetManager.Instance.StrUpdateURL, MonoSingleton<ResourceManager>.Instance.strResourceRootDir);
        strBuilder.Remove (0, strBuilder.Length);
        strBuilder.Append (strURL);
        strBuilder.Append ("Android/version.xml");
        strBuilder.Append ("?p=");
        strBuilder.Append (System.DateTime.Now.Millisecond.ToString ());

        StartCoroutine (RequestClientVersion (strBuilder.ToString ()));
    }

    protected IEnumerator RequestClientVersion (string urlPath) {
        WWW req = new WWW (urlPath);
        yield return req;

        // A request error still ends the run through OnAllBundleDownLoadComplete, so the
        // update-complete callback fires and NetError is posted. The file lists are empty at this
        // stage of a run, so RemoveUnuseFiles deletes nothing.
        if (req.error != null) {
            Debug.LogError (req.error + " " + urlPath);
            OnAllBundleDownLoadComplete ();
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc (NotifyType.NetError, req.error);
            req.Dispose ();
        } else if (req.isDone) {
            byte[] xmlBytes = req.bytes;

            MemoryStream ms = new MemoryStream (xmlBytes);
            XmlReader xr = XmlReader.Create (ms);
            XmlDocument doc = new XmlDocument ();
            // A malformed document ends the run the same way, but without posting NetError.
            try {
                doc.Load (xr);
            } catch (Exception e) {
                Debug.LogError ("Error loading " + e);
                OnAllBundleDownLoadComplete ();
                req.Dispose ();
                yield break;
            }

            if (doc != null) {
                MonoSingleton<ResourceManager>.Instance.ClearChecksumList ();

                strBuilder.Remove (0, strBuilder.Length);
                strBuilder.AppendFormat ("//FILELIST");
                XmlNodeList listFileNodes = doc.SelectNodes (strBuilder.ToString ());

                for (int i = 0; i < listFileNodes.Count; i++) {
                    XmlNode node = listFileNodes [i];

                    for (int j = 0; j < node.ChildNodes.Count; j++) {
                        // Only FILE and META children are read. A repeated NAMEID makes
                        // Dictionary.Add throw, which stops this coroutine before the dependency
                        // step starts.
                        if (node.ChildNodes [j].Name == "FILE") {
                            XmlAttributeCollection xmlattrcol = node.ChildNodes [j].Attributes;

                            if (xmlattrcol != null) {
                                DataResourceIDInfo resInfo = new DataResourceIDInfo ();
                                XmlNode attrnode = xmlattrcol.GetNamedItem ("NAMEID");

                                if (attrnode != null) {
                                    resInfo.m_strFileID = attrnode.Value;
                                }

                                attrnode = xmlattrcol.GetNamedItem ("HASH");

                                if (attrnode != null) {
                                    resInfo.m_strHash = attrnode.Value;
                                }

                                // Ids that are rooted, or that resolve outside the client resource
                                // root, are logged and skipped. They never reach the checksum
                                // list, the server file list or the download queue.
                                if (resInfo.m_strFileID != null && !IsInClientResourceDir (resInfo.m_strFileID)) {
                                    Debug.LogError ("Invalid file id " + resInfo.m_strFileID);
                                    continue;
                                }

                                m_listStrServerFileList.Add (MonoSingleton<ResourceManager>.Instance.AppPath + MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir + resInfo.m_strFileID);

                                MonoSingleton<ResourceManager>.Instance.AddChecksum (resInfo);
                                m_dicRecentResourceInfo.Add (resInfo.m_strFileID, resInfo);
                                m_dicAdditionalUpdateResourceInfo.Add (resInfo.m_strFileID, resInfo);
                            }
                        } else if (node.ChildNodes [j].Name == "META") {
                            XmlAttributeCollection xmlattrcol = node.ChildNodes [j].Attributes;

                            if (xmlattrcol != null) {
                                XmlNode attrnode = xmlattrcol.GetNamedItem ("TOTALSIZE");

                                if (attrnode != null) {
                                    m_TotalFileSize = long.Parse (attrnode.Value);
                                }
                            }
                        }
                    }
                }
            }
            req.Dispose ();

            OnLastestVersionCheckComplete ();
        }
    }

    /// <summary>
    /// Take a root of "/data/app/res/": "ui/a.rim" resolves to "/data/app/res/ui/a.rim" and passes,
    /// while "../x.rim" resolves to "/data/app/x.rim" and fails. The trailing separator on basePath
    /// stops a sibling such as "/data/app/res2/" from matching by prefix. An empty root becomes "."
    /// because Path.GetFullPath rejects an empty string.
    /// </summary>
    private bool IsInClientResourceDir (string fileID) {
        if (Path.IsPathRooted (fileID)) {
            return false;
        }

        string rootDir = MonoSingleton<ResourceManager>.Instance.AppPath + MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir;
        string basePath = Path.GetFullPath (rootDir.Length == 0 ? "." : rootDir);

        if (!basePath.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
            basePath += Path.DirectorySeparatorChar;
        }

        string fullPath = Path.GetFullPath (Path.Combine (rootDir, fileID));
        return fullPath.StartsWith (basePath, StringComparison.Ordinal);
    }

    private void OnLastestVersionCheckComplete () {
        //版本信息获取完成 开始校验补丁信息
        string strURL = Path.Combine (NetManager.Instance.StrUpdateURL, MonoSingleton<ResourceManager>.Instance.strResourceRootDir);
        strBuilder.Remove (0, strBuilder.Length);
        strBuilder.Append (strURL);
        strBuilder.Append ("Android/SharedBundleDependencyInfo.xml");
        strBuilder.Append ("?p=");
        strBuilder.Append (System.DateTime.Now.Millisecond.ToString ());
        StartCoroutine (RequestBundleDependencyInfo (strBuilder.ToString ()));
    }

    protected IEnumerator RequestBundleDependencyInfo (string urlPath) {
        WWW req = new WWW (urlPath);
        yield return req;

        // Failure handling matches RequestClientVersion: request errors post NetError, parse
        // errors only log, and both end the run.
        if (req.error != null) {
            OnAllBundleDownLoadComplete();
            Debug.LogError(req.error + " " + urlPath);
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.NetError, req.error);
            req.Dispose();
        } else if (req.isDone) {
            byte[] xmlBytes = req.bytes;

            MemoryStream ms = new MemoryStream(xmlBytes);
            XmlReader xr = XmlReader.Create(ms);
            XmlDocument doc = new XmlDocument();

            try {
                doc.Load(xr);
            } catch (Exception e) {
                Debug.LogError("Error loading " + e);
                OnAllBundleDownLoadComplete();
                req.Dispose();
                yield break;
            }

            if (doc != null) {
                // Dependency data is cleared and rebuilt from this file. Each child carrying a
                // NAMEID becomes one entry, and its own children with a NAMEID become its
                // dependencies, all prefixed with strClientResourceRootDir. Unlike version.xml,
                // children here are not filtered by element name.
                MonoSingleton<ResourceManager>.Instance.ClearDependencyInfo();

                strBuilder.Remove(0, strBuilder.Length);
                strBuilder.AppendFormat("//FILELIST");
                XmlNodeList listFileNodes = doc.SelectNodes(strBuilder.ToString());

                for (int i = 0; i < listFileNodes.Count; i++) {
                    XmlNode node = listFileNodes[i];

                    for (int j = 0; j < node.ChildNodes.Count; j++) {
                        XmlNode nodeChild = node.ChildNodes.Item(j);
                        XmlAttributeCollection xmlattrcol = nodeChild.Attributes;

                        if (xmlattrcol != null) {
                            XmlNode attrnode = xmlattrcol.GetNamedItem("NAMEID");

                            if (attrnode != null) {
                                DataResourceDependecyInfo dependencyInfo = new DataResourceDependecyInfo(MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir + attrnode.Value);
                                for (int k = 0; k < nodeChild.ChildNodes.Count; k++) {
                                    XmlNode nodeDependencyChild = nodeChild.ChildNodes.Item(k);
                                    XmlAttributeCollection xmlDependencyAttrCol = nodeDependencyChild.Attributes;

                                    if (xmlDependencyAttrCol != null) {
                                        XmlNode nodeDependency = xmlDependencyAttrCol.GetNamedItem("NAMEID");

                                        if (nodeDependency != null) {
                                            dependencyInfo.AddDependency(MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir + nodeDependency.Value);
                                        }
                                    }
                                }

                                MonoSingleton<ResourceManager>.Instance.AddResDependencyInfo(dependencyInfo);
                            }
                        }
                    }
                }
            }

            req.Dispose ();

            OnBundleDependencyInfoLoadComplete ();
        }
    }

    protected void OnBundleDependencyInfoLoadComplete () {
        // The local scan starts only after both manifests are loaded, because AddResourceForUpdate
        // looks ids up in m_dicRecentResourceInfo.
        StartCoroutine (CollectResourcesForUpdateAsync (Path.Combine (MonoSingleton<ResourceManager>.Instance.AppPath, MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir)));
    }

    /// <summary>
    /// Files are processed directory by directory, yielding one frame after every fifth file. The
    /// counter restarts for each directory, so a folder of 12 files yields after files 5 and 10.
    /// </summary>
    protected IEnumerator CollectResourcesForUpdateAsync (string dir) {
        // 获取所有目录
        CollectResourceDirectories (dir);

        int i = 0;

        while (i < m_listResourceDir.Count) {
            int iCount = 0;

            string[] fileList = Directory.GetFiles (m_listResourceDir [i]);

            foreach (string file in fileList) {
                iCount++;

                AddResourceForUpdate (file);

                if (iCount % 5 == 0) {
                    yield return 0; // 暂停一帧
				
                }
            }

            i++;
        }

        // The loop can only exit with i equal to the count, so this branch always runs. A missing
        // root leaves the directory list empty and comes straight here, queuing every server file.
        if (i == m_listResourceDir.Count) {
            OnCollectResourcesComplete ();
            m_listResourceDir.Clear ();

            StopCoroutine ("CollectResourcesForUpdateAsync");
        }
    }

    /// <summary>
    /// Traversal is depth-first: a directory is added before its subdirectories, and each
    /// subdirectory path gets a trailing "/".
    /// </summary>
    protected void CollectResourceDirectories (string dir) {
        if (!Directory.Exists (dir)) {
            return;
        }

        m_listResourceDir.Add (dir);

        string[] dirList = Directory.GetDirectories (dir);

        foreach (string strDir in dirList) {
            CollectResourceDirectories (strDir + "/");
        }
    }

    /// <summary>
    /// Only paths containing ".rim" are considered. The id is the tail from the last occurrence of
    /// strResourceRootDir, so it must match the NAMEID form for the lookup to hit. A known id is
    /// re-hashed from disk and queued when its hash differs, and either way it leaves the
    /// additional set. Unknown .rim files stay in the local list, where RemoveUnuseFiles later
    /// deletes them.
    /// </summary>
    protected void AddResourceForUpdate (string file) {
        if (file.Contains (".rim")) {
            // 将新文件列表传给资源管理器
            int iFindResourceIndex = file.LastIndexOf (MonoSingleton<ResourceManager>.Instance.strResourceRootDir);
            string strFileID = file.Substring (iFindResourceIndex);

            DataResourceIDInfo resInfo = null;

            m_listStrLocalFileList.Add (file);

            if (m_dicRecentResourceInfo.TryGetValue (strFileID, out resInfo)) {
                string strPath = Path.Combine (MonoSingleton<ResourceManager>.Instance.AppPath, MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir + strFileID);
                string strHash = ResourceManager.GetFileHashingResult (strPath);

                if (strHash != resInfo.m_strHash) {
                    DataPatchFileInfo patchFileInfo = new DataPatchFileInfo ();
                    patchFileInfo.strFileID = resInfo.m_strFileID;
                    patchFileList.Enqueue (patchFileInfo);
                }

                m_dicAdditionalUpdateResourceInfo.Remove (strFileID);
            }
        }
    }

    /// <summary>
    /// Server-listed files with no local copy are queued after the changed ones, so the total
    /// counts both; for example, 2 changed and 3 missing gives 5. The start callback is invoked
    /// once and cleared before the first download begins.
    /// </summary>
    void OnCollectResourcesComplete () {
        foreach (KeyValuePair<string, DataResourceIDInfo> pair in m_dicAdditionalUpdateResourceInfo) {
            DataPatchFileInfo patchFileInfo = new DataPatchFileInfo ();
            patchFileInfo.strFileID = pair.Value.m_strFileID;
            patchFileList.Enqueue (patchFileInfo);
        }

        m_iTotalBundleCount = patchFileList.Count;

        m_CBResourceStartDownload (m_iTotalBundleCount);
        m_CBResourceStartDownload = null;

        DownLoadNextAssetBundles ();
    }

    /// <summary>
    /// The method peeks rather than dequeues, so the current file stays at the head until
    /// OnBundleDownLoadComplete removes it. An empty queue, including one that is empty at the
    /// start, ends the run.
    /// </summary>
    bool DownLoadNextAssetBundles () {
        if (patchFileList.Count == 0) {
            OnAllBundleDownLoadComplete ();
            return false;
        }

        DataPatchFileInfo dataPatchFileInfo = patchFileList.Peek ();
        StartCoroutine (DownLoadAssetBundle (dataPatchFileInfo));
        return true;
    }

    /// <summary>
    /// The source URL is the update URL combined with the file id and a millisecond query. The
    /// target is AppPath plus the relative path and file name that DataPatchFileInfo splits out.
    /// </summary>
    protected IEnumerator DownLoadAssetBundle (DataPatchFileInfo dataPatchFileInfo) {
        string fileID = dataPatchFileInfo.strFileID;
        string relPath = dataPatchFileInfo.strRelativePath;
        string bundleName = dataPatchFileInfo.strFileName;
        strBuilder.Remove (0, strBuilder.Length);
        strBuilder.Append (fileID);
        strBuilder.Append ("?p=");
        strBuilder.Append (System.DateTime.Now.Millisecond.ToString ());

        string urlPath = Path.Combine (NetManager.Instance.StrUpdateURL, strBuilder.ToString ());
        string docPath = MonoSingleton<ResourceManager>.Instance.AppPath + relPath + bundleName;
        string dirPath = MonoSingleton<ResourceManager>.Instance.AppPath + relPath;
        WWW req = new WWW (urlPath);
        yield return req;

        // One failed file ends the whole run: the remaining queue is dropped, and RemoveUnuseFiles
        // runs with the full local and server lists.
        if (!string.IsNullOrEmpty (req.error)) {
            OnAllBundleDownLoadComplete ();
            Debug.LogError (req.error + " " + urlPath);
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc (NotifyType.NetError, req.error);
            req.Dispose ();
        } else if (req.isDone) {
            DirectoryInfo dirInfo = new DirectoryInfo (dirPath);

            if (!dirInfo.Exists) {
                dirInfo.Create ();
            }

            FileInfo fileInfo = new FileInfo (docPath);

            // An existing file is deleted and rewritten in full, and the written length is added
            // to m_CurrentDownloadedFileSize.
            if (fileInfo.Exists) {
                fileInfo.Delete ();
            }

            FileStream fs = new FileStream (docPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter writer = new BinaryWriter (fs);
            writer.Write (req.bytes);
            m_CurrentDownloadedFileSize += fs.Length;
            writer.Flush ();
            fs.Flush ();

            writer.Close ();
            fs.Close ();

            OnBundleDownLoadComplete (fileID);

            req.Dispose ();
        }
    }

    /// <summary>
    /// Dequeues the finished head, then reports progress. With 3 queued files the callback receives
    /// 1, 2 and 3 of 3, and the next call finds the queue empty and ends the run.
    /// </summary>
    void OnBundleDownLoadComplete (string strFileID) {
        StopCoroutine ("DownLoadAssetBundle");
        patchFileList.Dequeue ();
        m_iCurrentBundleIndex++;

        m_CBResourceDownloadComplete (strFileID, m_iCurrentBundleIndex, m_iTotalBundleCount);

        if (m_bRunUpdate) {
            DownLoadNextAssetBundles ();
        }
    }

    /// <summary>
    /// RemoveUnuseFiles runs first because it needs the file lists cleared below. The
    /// update-complete callback fires before the callbacks are nulled. m_TotalFileSize and
    /// m_iTotalBundleCount are not reset here.
    /// </summary>
    void OnAllBundleDownLoadComplete () {
        RemoveUnuseFiles();
        m_CBResourceUpdateComplete ();
        m_bRunUpdate = false;
        m_CBResourceDownloadComplete = null;
        m_CBResourceUpdateComplete = null;
        m_CBResourceStartDownload = null;

        m_dicRecentResourceInfo.Clear ();
        m_dicAdditionalUpdateResourceInfo.Clear ();
        patchFileList.Clear();
        m_listStrLocalFileList.Clear();
        m_listStrServerFileList.Clear();
        m_CurrentDownloadedFileSize = 0;
        m_iCurrentBundleIndex = 0;
    }

    /// <summary>
    /// Every server path is taken out of the local list, and the local files that remain and still
    /// exist are deleted. For example, with local a.rim and old.rim and a server listing only
    /// a.rim, old.rim is deleted.
    /// </summary>
    void RemoveUnuseFiles() {
        foreach (string file in m_listStrServerFileList) {
            m_listStrLocalFileList.Remove(file);
        }

        for (int i = 0; i < m_listStrLocalFileList.Count; i++) {
            if (File.Exists(m_listStrLocalFileList[i])) {
                File.Delete(m_listStrLocalFileList[i]);
            }
        }
    }
}

/// <summary>
/// One manifest FILE entry, holding the id from NAMEID and the expected hash from HASH.
/// </summary>
public class DataResourceIDInfo
{
	public string  m_strFileID;	// res/prefab/someone.unity3d
	public string m_strHash;
}

/// <summary>
/// A file queued for download. Setting strFileID also derives its file name and its local relative
/// directory.
/// </summary>
public class DataPatchFileInfo
{
	protected string m_strFileID;
	protected string m_strFileName;
	protected string m_strRelativePath;
	
	public string strFileID
	{
		get
		{
			return m_strFileID;
		}
		// The id is split at the last "/": "ui/main/panel.rim" gives the name "panel.rim" and the
		// relative path "ui/main/", which is then combined under strClientResourceRootDir. With no
		// "/" the index is -1, so the name is the whole id and the relative path is just the
		// client root.
		set
		{
			m_strFileID = value;
			int iLastSlashIndex = m_strFileID.LastIndexOf("/");
			m_strFileName = m_strFileID.Substring(iLastSlashIndex + 1, m_strFileID.Length - iLastSlashIndex - 1);
			m_strRelativePath = m_strFileID.Substring(0, iLastSlashIndex + 1);
            m_strRelativePath = Path.Combine(MonoSingleton<ResourceManager>.Instance.strClientResourceRootDir, m_strRelativePath);
          
		}
	}
	
	public string strFileName
	{
		get
		{
			return m_strFileName;
		}
	}
	
	public string strRelativePath
	{
		get
		{
			return m_strRelativePath;
		}
	}
}
