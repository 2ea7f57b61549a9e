/// <summary>
/// A log sink of Log: Init once, then every message goes to OutPut.
/// </summary>
public interface ILogger
{
    void Init();
    void OutPut(string s);
}
