using UnityEngine;
using System;
using System.IO;
using LitJson;

/// <summary>
/// The updater's JSON files: read from text or from the writable folder, and written back there.
/// </summary>
public static class JsonHelp
{
    /// <summary>
    /// Null when the text is not JSON of that shape.
    /// </summary>
    public static T ReadFromJsonString<T>(string szJson) where T : class
    {
        try
        {
            return JsonMapper.ToObject<T>(szJson);
        }
        catch (Exception e)
        {
            Debug.LogWarning("ReadFromJsonString " + typeof(T).Name + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Null when the file is missing or not JSON of that shape.
    /// </summary>
    public static T LoadFromJsonFile<T>(string szFile, ArchivePathType eArchivePathType) where T : class
    {
        string szPath = ArchivePath.GetResFullPath(szFile, eArchivePathType);
        if (!File.Exists(szPath))
        {
            return null;
        }
        return ReadFromJsonString<T>(File.ReadAllText(szPath));
    }

    public static bool SaveToJsonFile<T>(T obj, string szFile, ArchivePathType eArchivePathType)
    {
        try
        {
            string szPath = ArchivePath.GetResFullPath(szFile, eArchivePathType);
            Directory.CreateDirectory(Path.GetDirectoryName(szPath));
            File.WriteAllText(szPath, JsonMapper.ToJson(obj));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveToJsonFile " + szFile + ": " + e.Message);
            return false;
        }
    }

    public static void MakeDirection(string szDir, ArchivePathType eArchivePathType)
    {
        Directory.CreateDirectory(ArchivePath.GetResFullPath(szDir, eArchivePathType));
    }

    public static bool WriteAllBytes(string szPath, byte[] data)
    {
        try
        {
            File.WriteAllBytes(szPath, data);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("WriteAllBytes " + szPath + ": " + e.Message);
            return false;
        }
    }
}
