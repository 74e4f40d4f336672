/*
 * Shows the progress of the one active store transaction and closes itself when there is none.
 * Update polls ActiveTransactions every frame. It changes which of the four child objects is
 * visible only when the transaction state differs from the last one seen. The popup also destroys
 * itself if the main menu exists and reports a lost connection. CloseClick is the only path here
 * that clears the active transaction, and it notifies an open store popup first when the purchase
 * completed.
 */
using Assets.Scripts.Engine;

namespace Assets.Scripts.Popups
{
    using Game;
    using Engine.Scenes;
    using Steam;
    using static Steam.Transaction;
    using Analytics;
    using UnityEngine;

    public class PurchaseInProgressPopup : MonoBehaviour
    {
        public GameObject CloseButton;
        public GameObject InProgress;
        public GameObject Completed;
        public GameObject Failed;

        /// <summary>
        /// Holds the last transaction state applied to the child objects. Comparing against it
        /// keeps the SetActive calls from running again every frame.
        /// </summary>
        private TransactionState m_OldState;

        public void Start()
        {
            // Seeding with NotInitialized means a transaction that is still NotInitialized leaves
            // the children as they are in the scene until its state first changes.
            m_OldState = TransactionState.NotInitialized;
            Update();
        }

        public void Update()
        {
            if (UnitySingleton<MainMenuManager>.HasInstance() && !UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.IsConnected)
            {
                ClosePopup();
                return;
            }

            if (SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction == null)
            {
                ClosePopup();
                return;
            }

            if (m_OldState == SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State)
            {
                return;
            }

            m_OldState = SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State;

            switch (SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State)
            {
                case TransactionState.InProgress:
                    CloseButton.SetActive(false);
                    InProgress.SetActive(true);
                    Completed.SetActive(false);
                    Failed.SetActive(false);
                    break;
                case TransactionState.Completed:
                    CloseButton.SetActive(true);
                    InProgress.SetActive(false);
                    Completed.SetActive(true);
                    Failed.SetActive(false);
                    break;
                case TransactionState.Failed:
                    CloseButton.SetActive(true);
                    InProgress.SetActive(false);
                    Completed.SetActive(false);
                    Failed.SetActive(true);
                    break;
                case TransactionState.NotInitialized:
                default:
                    CloseButton.SetActive(false);
                    InProgress.SetActive(false);
                    Completed.SetActive(false);
                    Failed.SetActive(false);
                    break;
            }
        }
        private void ClosePopup()
        {
            DestroyImmediate(gameObject);
        }

		public void CloseClick()
		{
			if(SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction != null)
			{
				// The store popup is told about the purchase only when the user dismisses a
				// completed transaction. A failed one is cleared without notice.
				if(SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction.State == TransactionState.Completed && NoSingleton<BaseStorePopup>.HasInstance())
				{
					NoSingleton<BaseStorePopup>.Instance.PurchaseComplete();
				}
				// Clearing the transaction here also makes any other open instance of this popup
				// close itself on its next Update.
				SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = null;
			}

		    ClosePopup();
		}
	}
}
