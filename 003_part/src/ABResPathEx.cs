/*
 * Maps some resource groups to their source folders under Assets, and lists which file extensions
 * to scan in each group's folder. The shared dictionary is refilled by Init on every lookup.
 * GetResourceGroupPath matches a path against these folders by string prefix.
 */
using System.Collections.Generic;

public class ABResPathEx
{

    /// <summary>
    /// Shared static table. Init only ever fills Scene, Effect, Character, GUI and Tex.
    /// </summary>
    public static Dictionary<ResourceGroup, string> m_kDictResPath = new Dictionary<ResourceGroup, string>();
    /// <summary>
    /// Writes through the indexer, so repeated calls overwrite the same five entries instead of
    /// throwing on duplicate keys.
    /// </summary>
    public static void Init()
    {
        m_kDictResPath[ResourceGroup.ResourceGroupScene] = @"Assets/Scenes/Main";
        m_kDictResPath[ResourceGroup.ResourceGroupEffect] = @"Assets/Rawdata/Effect";
        m_kDictResPath[ResourceGroup.ResourceGroupCharacter] = @"Assets/Rawdata/Model";
        m_kDictResPath[ResourceGroup.ResourceGroupGUI] = @"Assets/Rawdata/GUI";
        m_kDictResPath[ResourceGroup.ResourceGroupTex] = @"Assets/Rawdata/UITexture";
    }
	public static Dictionary<ResourceGroup, string> GetResPaths()
    {
        Init();
        return m_kDictResPath;
    }
    public static string GetResPath(ResourceGroup eResourceGroup)
    {
        Init();
        if(m_kDictResPath.ContainsKey(eResourceGroup))
        {
            return m_kDictResPath[eResourceGroup];
        }
        // Audio, Text, Movie, Misc and Common have no folder and return null.
        return null;
    }
    /// <summary>
    /// Returns the first group whose folder is a prefix of the path, so
    /// "Assets/Rawdata/Model/hero.prefab" gives Character. The match is a plain string prefix, so
    /// "Assets/Rawdata/GUIOld/x" also counts as GUI. Any other path gives Common.
    /// </summary>
    public static ResourceGroup GetResourceGroupPath(string szPath)
    {
        m_kDictResPath.Clear();
        Init();
        foreach(KeyValuePair<ResourceGroup, string> kKeyValuePair in m_kDictResPath)
        {
            if(szPath.StartsWith(m_kDictResPath[kKeyValuePair.Key]))
            {
                return kKeyValuePair.Key;
            }
        }
        return ResourceGroup.ResourceGroupCommon;
    }
    /// <summary>
    /// 获得目录下 需要扫描的后缀名
    /// </summary>
    public static void GetResGroupFileExtList(ResourceGroup eResourceGroup, ref List<string>kExtList)
    {
        // The caller's list is emptied first, so Text, Misc and Common leave it empty. The
        // extensions are added without a leading dot.
        kExtList.Clear();
        switch (eResourceGroup)
        {
            case ResourceGroup.ResourceGroupGUI:
            case ResourceGroup.ResourceGroupCharacter:
            case ResourceGroup.ResourceGroupEffect:
                {
                    kExtList.Add("prefab");
                    break;
                }
            case ResourceGroup.ResourceGroupScene:
                {
                    kExtList.Add("unity");
                    break;
                }
        case ResourceGroup.ResourceGroupAudio:
                {
                    kExtList.Add("mp3");
                    kExtList.Add("ogg");
					kExtList.Add("wav");
                    break;
                }
        case ResourceGroup.ResourceGroupTex:
                {
                    kExtList.Add("png");
                    kExtList.Add("tga");
					kExtList.Add("bmp");
                    break;
                }
        case ResourceGroup.ResourceGroupMovie:
                {
                    kExtList.Add("mp4");
                    break;
                }
		}
	}
}
