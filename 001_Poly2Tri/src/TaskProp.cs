/// <summary>
/// Task properties keyed by TaskPropType: the id, the server's finished and obtained flags and the
/// saved progress.
/// </summary>
public class TaskProp : PropHolder
{
    public TaskProp()
        : base(typeof(TaskPropType), false)
    {
    }

    public T Get<T>(TaskPropType type)
    {
        // An unset slot reads as default(T), as in ItemProp.
        if (Props[(int)type].value == null)
        {
            Props[(int)type].value = default(T);
        }
        return (T)Props[(int)type].value;
    }

    public void Set<T>(TaskPropType type, T value)
    {
        Props[(int)type].value = (object)value;
    }
}
