/// <summary>
/// How a loaded file is read: Unknown keeps only the bytes, Asset opens it as an asset bundle.
/// </summary>
public enum WWWAssetType
{
    WWWAssetType_Unknown,
    WWWAssetType_Asset,
    WWWAssetType_Scene,
    WWWAssetType_StreamAudio,
    WWWAssetType_Text,
    WWWAssetType_Movie,
}
