using UnityEngine;
using System.Collections;

/// <summary>
/// Reads one file through WWW on the update controller: yield the Coroutine of BeginLoad, then
/// Error (null on success) and Text hold the result.
/// </summary>
public class LoadWWWFileHelp
{
    public delegate void OnLoadEnd(LoadWWWFileHelp kHelp);

    private string m_szUrl;
    private OnLoadEnd m_fnOnLoadEnd;
    private string m_szError = null;
    private string m_szText = string.Empty;

    public static LoadWWWFileHelp LoadFile(string szFile, ArchivePathType eArchivePathType, OnLoadEnd fnOnLoadEnd = null)
    {
        LoadWWWFileHelp kHelp = new LoadWWWFileHelp();
        kHelp.m_szUrl = ArchivePath.GetWWWNoCacheUrl(szFile, eArchivePathType);
        kHelp.m_fnOnLoadEnd = fnOnLoadEnd;
        return kHelp;
    }

    public Coroutine BeginLoad()
    {
        return UpdateControllerEx.instance.StartCoroutine(DoLoad());
    }

    IEnumerator DoLoad()
    {
        WWW kWWW = new WWW(m_szUrl);
        yield return kWWW;
        m_szError = kWWW.error;
        m_szText = kWWW.error == null ? kWWW.text : string.Empty;
        if (m_fnOnLoadEnd != null)
        {
            m_fnOnLoadEnd(this);
        }
    }

    public string Error
    {
        get { return m_szError; }
    }

    public string Text
    {
        get { return m_szText; }
    }
}
