namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Whether the account was merged into a Steam account; unmerged accounts are offered the merge.
    /// </summary>
    public enum MergeStatusCode
    {
        Unmerged = 0
    }
}
