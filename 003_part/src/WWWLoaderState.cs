/// <summary>
/// WWWLoader steps: made in InitState, waits for its dependencies, loads, done.
/// </summary>
public enum WWWLoaderState
{
    WWWLoaderState_InitState,
    WWWLoaderState_WaitDependLoad,
    WWWLoaderState_MainLoading,
    WWWLoaderState_Done,
}
