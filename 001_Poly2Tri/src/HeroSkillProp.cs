/// <summary>
/// Typed property bag indexed by HeroSkillPropType. Get fills an unset slot with default(T) before
/// casting, and Set stores any value.
/// </summary>
public class HeroSkillProp : PropHolder
{
    public HeroSkillProp()
        : base(typeof(HeroSkillPropType), false)
    {
    }
    public new T Get<T>(HeroSkillPropType type)
    {
        if (Props[(int)type].value == null)
            Props[(int)type].value = default(T);
        return (T)Props[(int)type].value;
    }
    public void Set<T>(HeroSkillPropType type, T value)
    {
        Props[(int)type].value = value;
    }
}
