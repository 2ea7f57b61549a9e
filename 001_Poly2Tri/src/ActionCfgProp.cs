//投技-动作
public class ActionCfgProp : PropHolder
{
    public ActionCfgProp() : base(typeof(ActionCfgPropType), true) { }

    /// <summary>
    /// Unboxes the stored value, so T must be exactly the stored type.
    /// </summary>
    public T Get<T>(ActionCfgPropType type) { return (T)Props[(int)type].value; }
    public void Set<T>(ActionCfgPropType type, T value) { Props[(int)type].value = value; }
}
