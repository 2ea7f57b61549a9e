/// <summary>
/// What an update run does: the whole update, only a version check, or only loading the bundle
/// dependency list.
/// </summary>
public enum UpdateMode
{
    UpdateMode_Normal,
    UpdateMode_CheckVersionOnly,
    UpdateMode_LoadABDependDictOnly,
}
