/*
 * Tracks the assets loaded from one bundle, identified by StrFileID, and wraps each loaded object
 * in a DataSharedResource that keeps a reference count. Names queued by RequestResource are
 * answered once OnLoadingComplete receives the loaded objects: it sets bReady, stores the objects,
 * binds the bundle's dependencies through ResourceManager and reports each queued name back to
 * ResourceManager. BindResource marks the bundle as in use by clearing bAllReleased.
 * ReleaseResource sets the flag again once no resource has a positive count, and
 * UnloadUnusedResource only unloads while the flag is set. The other Unload methods differ in what
 * they refuse to unload: a static bundle, a bundle with no shared AssetBundle, or nothing at all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataAssetBundle
{
    /// <summary>
    /// The key this bundle uses with ResourceManager for dependency lookup, shared-bundle release
    /// and the per-name load callbacks.
    /// </summary>
    public string StrFileID { get; private set; }

    /// <summary>
    /// Wrappers kept in load order. Index 0 is what GetMainResource binds, and name lookups compare
    /// each wrapper's name against the requested name with its extension removed.
    /// </summary>
    [SerializeField]
    protected List<DataSharedResource> m_Resources = new List<DataSharedResource>();
    /// <summary>
    /// Names requested before loading finished. OnLoadingComplete drains this list and then clears
    /// it.
    /// </summary>
    protected List<string> m_queueBundleLoader = new List<string>();
    protected AssetBundle m_SharedAssetBundle;
    public bool mbAllReleased { get; private set; }

    /// <summary>
    /// Starts true in the constructor, so a bundle that was never bound can be unloaded by
    /// UnloadUnusedResource.
    /// </summary>
    [SerializeField]
    public bool bAllReleased;
    public bool bReady { get; private set; }

    protected bool m_bIsStatic;                     //是否是静态资源，如果是，则游戏退出前卸载释放

    public DataAssetBundle(string strFileID, bool isStatic)
    {
        StrFileID = strFileID;
        bAllReleased = true;
        bReady = false;
        m_bIsStatic = isStatic;
    }

    //比較特殊：usage中设置共享Shader时需单独加载bundle
    public void SetSharedAssetBundle(AssetBundle asBundle)
    {
        m_SharedAssetBundle = asBundle;
    }

    //强制卸载资源
    public bool UnloadUnusedResource()
    {
        // Only unloads when no resource is bound; otherwise it returns false and leaves everything
        // in place. Unload(true) also destroys the objects already loaded from the shared bundle.
        if (bAllReleased)
        {
            if (m_SharedAssetBundle != null)
            {
                m_SharedAssetBundle.Unload(true);
            }
            MonoSingleton<ResourceManager>.Instance.ReleaseSharedBundle(StrFileID);
            for (int i = 0; i < m_Resources.Count; ++i)
            {
                m_Resources[i].Remove();
            }
            m_Resources.Clear();
            return true;
        }
        return false;
    }

    //资源卸载，除了静态资源
    public bool UnloadAssetExceptStatic()
    {
        // A static bundle is kept and the method reports false. This is the only unload path that
        // skips null wrappers.
        if (m_bIsStatic)
        {
            return false;
        }
        if (m_SharedAssetBundle != null)
        {
            m_SharedAssetBundle.Unload(true);
        }

        for (int i = 0; i < m_Resources.Count; ++i)
        {
            if (m_Resources[i] != null)
                m_Resources[i].Remove();
        }
        m_Resources.Clear();
        return true;
    }

    //单独卸载共享资源（例如UI图集）
    public bool UnloadSharedAsset()
    {
        // Returns false without touching the resources when no AssetBundle was given through
        // SetSharedAssetBundle.
        if (m_SharedAssetBundle == null)
        {
            return false;
        }
        m_SharedAssetBundle.Unload(true);
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            m_Resources[i].Remove();
        }
        m_Resources.Clear();
        return true;
    }

    //强制卸载资源
    public bool UnloadAsset(bool keepStatic = false)
    {
        // With the default keepStatic false, static bundles are unloaded as well. With keepStatic
        // true it behaves like UnloadAssetExceptStatic for a static bundle.
        if (keepStatic && m_bIsStatic)
        {
            return false;
        }

        if (m_SharedAssetBundle != null)
        {
            m_SharedAssetBundle.Unload(true);
        }
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            m_Resources[i].Remove();
        }
        m_Resources.Clear();
        return true;
    }

    public void RequestResource(string strResourceName)
    {
        // A name requested twice is queued twice and reported twice.
        m_queueBundleLoader.Add(strResourceName);
    }

    public void OnLoadingComplete(UnityEngine.Object[] resources)
    {
        // New objects are appended after any resources already stored, so the main resource stays
        // the first one ever added.
        bReady = true;

        for (int i = 0; i < resources.Length; i++)
        {
            DataSharedResource res = new DataSharedResource(resources[i]);
            m_Resources.Add(res);
        }

        DataResourceDependecyInfo resDepenInfo = MonoSingleton<ResourceManager>.Instance.GetResDependencyInfo(StrFileID);
        if (resDepenInfo != null)
        {
            for (int i = 0; i < resDepenInfo.m_strDependecies.Count; ++i)
            {
                MonoSingleton<ResourceManager>.Instance.BindResource(resDepenInfo.m_strDependecyFiles[i]);
            }
        }

        // Queued names are served only after the new objects are stored, so GetResource can find
        // them. A name that is not in the bundle is reported with a null object.
        for (int i = 0; i < m_queueBundleLoader.Count; i++)
        {
            UnityEngine.Object resObject = GetResource(m_queueBundleLoader[i]);
            MonoSingleton<ResourceManager>.Instance.OnBundleSeqLoadComplete(StrFileID, m_queueBundleLoader[i], resObject);
        }
        m_queueBundleLoader.Clear();
    }

    /// <summary>
    /// This single-object overload reports the queued names before binding dependencies, which is
    /// the reverse of the array overload.
    /// </summary>
    public void OnLoadingComplete(UnityEngine.Object res)
    {
        bReady = true;
        DataSharedResource dataRes = new DataSharedResource(res);
        m_Resources.Add(dataRes);

        for (int i = 0; i < m_queueBundleLoader.Count; i++)
        {
            UnityEngine.Object resObject = GetResource(m_queueBundleLoader[i]);
            MonoSingleton<ResourceManager>.Instance.OnBundleSeqLoadComplete(StrFileID, m_queueBundleLoader[i], resObject);
        }

        DataResourceDependecyInfo resDepenInfo = MonoSingleton<ResourceManager>.Instance.GetResDependencyInfo(StrFileID);
        if (resDepenInfo != null)
        {
            for (int i = 0; i < resDepenInfo.m_strDependecies.Count; ++i)
            {
                MonoSingleton<ResourceManager>.Instance.BindResource(resDepenInfo.m_strDependecies[i]);
            }
        }

        m_queueBundleLoader.Clear();
    }

    //从bundle加载的资源未清除
    public void RemoveAllResources()
    {
        for (int i = 0; i < m_Resources.Count; i++)
        {
            m_Resources[i].Remove();
        }
        m_Resources.Clear();
        // Of all the release paths, only this one clears bReady.
        bReady = false;
    }

    public UnityEngine.Object GetMainResource()
    {
        // Goes through Bind, unlike GetResource, which calls Get. Unlike BindResource, it does not
        // clear bAllReleased.
        if (m_Resources.Count > 0)
        {
            return (m_Resources[0].Bind());
        }
        return null;
    }

    public UnityEngine.Object GetResource(string strResourceName)
    {
        // Only the last extension is removed: "ui/icon.prefab" becomes "ui/icon" and "a.b.c"
        // becomes "a.b". The first wrapper whose name matches exactly is returned.
        if (strResourceName.Contains("."))
        {
            int idx = strResourceName.LastIndexOf(".");
            strResourceName = strResourceName.Substring(0, idx);
        }

        for (int i = 0; i < m_Resources.Count; ++i)
        {
            if (m_Resources[i].name == strResourceName)
            {
                return (m_Resources[i].Get());
            }
        }
        return null;
    }

    public UnityEngine.Object BindResource()
    {
        // Binds every resource. bAllReleased is cleared only when at least one resource exists,
        // and the method always returns null.
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            m_Resources[i].Bind();
            bAllReleased = false;
        }
        return null;
    }

    public UnityEngine.Object BindResource(string strResourceName)
    {
        if (strResourceName.Contains("."))
        {
            int idx = strResourceName.LastIndexOf(".");
            strResourceName = strResourceName.Substring(0, idx);
        }

        for (int i = 0; i < m_Resources.Count; ++i)
        {
            if (m_Resources[i].name == strResourceName)
            {
                // A single successful bind marks the whole bundle as in use.
                bAllReleased = false;
                return (m_Resources[i].Bind());
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the name exactly without removing any extension, so callers must strip it first, as
    /// ReleaseResource does.
    /// </summary>
    protected DataSharedResource GetResourceData(string strResourceName)
    {
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            if (m_Resources[i].name == strResourceName)
            {
                return (m_Resources[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Compares each wrapped object with Equals and returns the first match.
    /// </summary>
    protected DataSharedResource GetResourceData(UnityEngine.Object resource)
    {
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            if (m_Resources[i].objResource.Equals(resource))
            {
                return (m_Resources[i]);
            }
        }
        return null;
    }

    public void ReleaseResource(UnityEngine.Object resource)
    {
        // Delegates to the name overload using the object's name.
        ReleaseResource(resource.name);
    }

    public void ReleaseResource(string resourceName)
    {
        // Drops the extension as BindResource does; a name not in the bundle releases nothing.
        DataSharedResource dataRes = GetResourceData(resourceName.Contains(".") ? resourceName.Substring(0, resourceName.LastIndexOf(".")) : resourceName);
        if (dataRes == null)
        {
            return;
        }
        dataRes.Release();
        //判断是否还被引用
        if (dataRes.iRefCnt <= 0)
        {
            // Runs only when the released resource reached zero. The bundle then counts as
            // released only if no other resource still has a positive count: counts 0 and 2 leave
            // the flag false, while 0 and 0 set it true.
            bAllReleased = true;
            for (int i = 0; i < m_Resources.Count; ++i)
            {
                if (m_Resources[i].iRefCnt > 0)
                {
                    bAllReleased = false;
                    break;
                }
            }
        }
    }

    public void ReleaseResource()
    {
        // Releases every resource once and recomputes bAllReleased in the same pass: any count
        // still above zero clears it.
        bAllReleased = true;
        for (int i = 0; i < m_Resources.Count; ++i)
        {
            m_Resources[i].Release();
            if (m_Resources[i].iRefCnt > 0)
            {
                bAllReleased = false;
            }
        }
    }

}
