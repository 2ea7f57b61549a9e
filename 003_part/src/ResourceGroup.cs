/// <summary>
/// Category of an asset bundle; ABDefine maps each to its folder in the bundle tree.
/// </summary>
public enum ResourceGroup
{
    ResourceGroupInvalid,
    ResourceGroupCommon,
    ResourceGroupScene,
    ResourceGroupEffect,
    ResourceGroupGUI,
    ResourceGroupCharacter,
    ResourceGroupAudio,
    ResourceGroupText,
    ResourceGroupMovie,
    ResourceGroupTex,
    ResourceGroupMisc,
}
