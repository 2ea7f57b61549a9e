/*
 * Gives a Unity ResourceRequest and a manually completed request one shared interface. Wrapping a
 * ResourceRequest switches the getters to read from it; otherwise they return fields set by code
 * such as WWWLoad. AsyncLoading bundles a name, a type and an optional AsyncOperationEx.
 */
using UnityEngine;
using System;

public class ResourceRequestEx : YieldInstruction
{
    public float m_progress;
    private ResourceRequestExType m_type = ResourceRequestExType.XHero;
    private UnityEngine.ResourceRequest m_unityAsyn;
    private UnityEngine.Object m_asset;
    private bool m_isDone;

    /// <summary>
    /// Without an argument the type stays XHero, and asset, isDone and progress read null, false
    /// and 0 until their setters are used.
    /// </summary>
    public ResourceRequestEx(UnityEngine.ResourceRequest unityAsyn = null)
    {
        if (unityAsyn != null)
        {
            m_unityAsyn = unityAsyn;
            m_type = ResourceRequestExType.Unity;
        }
    }

    /// <summary>
    /// In Unity mode the setters write only the backing fields, which the getters then ignore.
    /// </summary>
    public UnityEngine.Object asset
    {
        get{
            return m_type == ResourceRequestExType.Unity ? m_unityAsyn.asset : m_asset;
        }
        set
        {
            m_asset = value;
        }
    }

    public bool isDone
    {
        get
        {
            return m_type == ResourceRequestExType.Unity ? m_unityAsyn.isDone : m_isDone;
        }
        set
        {
            m_isDone = value;
        }
    }

	public float progress
	{
		get
		{
			return m_type == ResourceRequestExType.Unity ? m_unityAsyn.progress : m_progress;
		}
        set
        {
            m_progress = value;
        }
	}

    /// <summary>
    /// Outside Unity mode it always reads true and ignores writes.
    /// </summary>
    public bool allowSceneActivation
    {
        get
        {
            return m_type == ResourceRequestExType.Unity ? m_unityAsyn.allowSceneActivation : true;
        }
        set
        {
            if (m_type == ResourceRequestExType.Unity)
            {
                m_unityAsyn.allowSceneActivation = value;
            }
        }
     }

    /// <summary>
    /// Lets a Resources.LoadAsync result be assigned directly to a ResourceRequestEx, as
    /// LoadCacheItemAsync does.
    /// </summary>
    public static implicit operator ResourceRequestEx(UnityEngine.ResourceRequest unityAsyn)
    {
        return new ResourceRequestEx(unityAsyn);
    }
}

public class AsyncLoading
{
    public string name;
    public AsyncLoadingType type;
    public AsyncOperationEx async;
    public AsyncLoading(string name, AsyncLoadingType type, AsyncOperationEx async = null)
    {
        this.name = name;
        this.type = type;
        this.async = async;
    }
}
