/// <summary>
/// Root a relative path is resolved against (see ArchivePath): the update server, the data in
/// the app package, or the writable folder on the device.
/// </summary>
public enum ArchivePathType
{
    ArchivePath_Server,
    ArchivePath_ServerData,
    ArchivePath_StreamingAssets,
    ArchivePath_StreamingData,
    ArchivePath_WriteLocal,
    ArchivePath_WriteLocalData,
    ArchivePath_WriteLocalDataNoWWW,
}
