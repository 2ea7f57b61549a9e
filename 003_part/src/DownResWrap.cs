using System.IO;

/// <summary>
/// One bundle download: fetched from the server's data, written under WriteLocalDataNoWWW and
/// recorded in the local list as no longer in the package.
/// </summary>
public class DownResWrap
{
    private string m_szKey;
    private ABDataInfo m_kInfo;
    private WWWLoader m_kLoader;
    /// <summary>Bytes done so far: a share of the size while loading, the whole size when done.</summary>
    public float m_fDownCount = 0;
    public UpdateError m_eUpdateError = UpdateError.UpdateError_OK;

    public DownResWrap(string szKey, ABDataInfo kInfo)
    {
        m_szKey = szKey;
        m_kInfo = kInfo;
        m_kLoader = ResourceManager.Instance.OpenDataUrl(szKey);
    }

    /// <summary>
    /// True once the download has ended; m_eUpdateError then tells whether it worked.
    /// </summary>
    public bool CheckDown()
    {
        if (!m_kLoader.isDone && m_kLoader.GetWWWLoaderState() != WWWLoaderState.WWWLoaderState_Done)
        {
            m_fDownCount = m_kLoader.progress * m_kInfo.mSize;
            return false;
        }
        m_fDownCount = m_kInfo.mSize;
        if (m_kLoader.Error != null)
        {
            m_eUpdateError = UpdateError.UpdateError_DownLoadAB;
        }
        else
        {
            string szPath = ArchivePath.GetResFullPath(m_szKey, ArchivePathType.ArchivePath_WriteLocalDataNoWWW);
            Directory.CreateDirectory(Path.GetDirectoryName(szPath));
            if (JsonHelp.WriteAllBytes(szPath, m_kLoader.Bytes))
            {
                m_kInfo.mStreamFile = false;
                UpdateControllerEx.instance.mLocalDataListInfo.mkDictABDataInfo[m_szKey] = m_kInfo;
            }
            else
            {
                m_eUpdateError = UpdateError.UpdateError_ABCanNotWrite;
            }
        }
        ResourceManager.Instance.UnloadWWWLoader(m_kLoader, false);
        return true;
    }
}
