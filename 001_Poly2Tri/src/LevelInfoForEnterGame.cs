/// <summary>
/// One level's record in the enter-game reply: times entered today, whether finished, best stars.
/// </summary>
public class LevelInfoForEnterGame
{
    public int levelID;
    public int count;
    public int finishLevel;
    public int maxstar;
}
