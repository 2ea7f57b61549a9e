/// <summary>
/// Category of a shared dependency bundle (the "dep/..." folders).
/// </summary>
public enum DependResourceGroup
{
    DependResourceGroupTex,
    DependResourceGroupFBX,
    DependResourceGroupAudio,
    DependResourceGroupMovie,
}
