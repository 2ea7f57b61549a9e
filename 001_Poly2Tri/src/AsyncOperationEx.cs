/*
 * Wraps either a Unity AsyncOperation or a hand-driven operation behind one yieldable object. When
 * built from a Unity operation, isDone, progress and allowSceneActivation read through to it;
 * otherwise they read fields the caller sets. The implicit conversion lets a Unity AsyncOperation
 * be passed wherever this type is expected.
 */
using UnityEngine;

public enum AsyncOperationExType
{
    XHero = 1,
    Unity = 0,  
}

public class AsyncOperationEx : YieldInstruction
{
    private AsyncOperation m_unityAsyn = null;
    private bool m_isDone = false;
    public float m_progress = 0.0f;//for load bundle

    
    private AsyncOperationExType m_type = AsyncOperationExType.XHero;
	public AsyncOperationEx(AsyncOperation unityAsyn=null)
	{
        if (unityAsyn != null)
        {
            m_unityAsyn = unityAsyn;
            m_type = AsyncOperationExType.Unity;
        }
	}

    public bool isDone
    {
        set
        {
            m_isDone = value;
        }
        get
        {
            // In Unity mode the setter still writes m_isDone, but this getter ignores it.
            if (m_type == AsyncOperationExType.Unity)
                return m_unityAsyn.isDone;

            return m_isDone;
        }
    }
    public float progress
    {
        get
        {
            if (m_type == AsyncOperationExType.Unity)
                return m_unityAsyn.progress;

            return m_progress;
        }
        set
        {
            m_progress = value;
        }
    }
    public bool allowSceneActivation
    {
        get
        {
            if (m_type == AsyncOperationExType.Unity)
                return m_unityAsyn.allowSceneActivation;

            // Non-Unity operations always report true and ignore assignments.
            return true;
        }
        set
        {
            if (m_type == AsyncOperationExType.Unity)
            {
                m_unityAsyn.allowSceneActivation = value;
            }
        }
    }

    static public implicit operator AsyncOperationEx(AsyncOperation unityAsyn)
    {
        return new AsyncOperationEx(unityAsyn);
    }
}
