/*
 * Lifecycle stage of an asset operation, ending as finished or failed.
 */
namespace Assets.Scripts.AssetManagement
{
    public enum AsyncOperationState
    {
        NotStarted,
        InProgress,
        Finished,
        Failed
    }
}
