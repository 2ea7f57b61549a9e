/// <summary>
/// Relative names of the update files: the asset bundle list, the resource version, the dependency
/// map, and the game config and game version under the config folder.
/// </summary>
public static class UpdateFileName
{ 
    /// <summary>AB DATA列表</summary>
    public static string FileList = "filelist.json";
    /// <summary>AB DATA版本</summary>
    public static string ABDataVerName = "ABDataResVer.json";
    /// <summary>AB依赖配置</summary>
    public static string DependName = "depend.json";
    public static string Game_Config = "config/game_config.json";
    
    /// <summary>游戏版本</summary>
    public static string Game_Version = "config/game_version.json";
}
