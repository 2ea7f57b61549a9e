/// <summary>
/// Holds a level's properties in a LevelProp keyed by LevelPropType.
/// </summary>
public class Level
{    
    LevelProp m_prop = new LevelProp();
    public LevelProp Prop
    {
        get { return m_prop; }
    }
}
