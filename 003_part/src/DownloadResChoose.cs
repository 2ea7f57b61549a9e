/// <summary>
/// The player's answer to a download prompt; WAIT until the player answers.
/// </summary>
public enum DownloadResChoose
{
    WAIT,
    DR_Yes,
    EXIT,
}
