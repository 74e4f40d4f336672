/*
 * Holds the state of one transaction, which starts as InProgress when constructed.
 */
using Assets.Scripts.Game.Data;
using Steamworks;

namespace Assets.Scripts.Steam
{
	public class Transaction
	{
		public Transaction()
		{
			// The enum default would be NotInitialized, so this overrides it.
			State = TransactionState.InProgress;
		}

		public enum TransactionState
		{
			NotInitialized,
			InProgress,
			Completed,
			Failed
		}

		public TransactionState State { get; set; }
	}
}
