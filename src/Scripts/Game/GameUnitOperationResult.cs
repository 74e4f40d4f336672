namespace Assets.Scripts.Game
{
	/// <summary>
	/// Outcome of activating a board object: Done is the input manager's name for Succeed.
	/// </summary>
	public enum GameUnitOperationResult
	{
		Failed,
		Succeed,
		MoreOperationsNeeded,
		Done = Succeed
	}
}
