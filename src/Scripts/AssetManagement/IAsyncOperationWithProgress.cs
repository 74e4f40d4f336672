namespace Assets.Scripts.AssetManagement
{
    /// <summary>
    /// An asset operation as the loading screen sees it: its state, error text and progress.
    /// </summary>
    public interface IAsyncOperationWithProgress
    {
        bool IsNull { get; }
        string Name { get; }
        string Error { get; }
        AsyncOperationState State { get; }
        float Progress { get; }
        float Size { get; }
    }
}
