/*
 * Feedback popup that prefills the player's login, keeps the submit button enabled only while the
 * text field has text, and on submit sends the text through the main menu connection handler and
 * swaps the main blocks for the thank-you blocks. Clicks outside the popup close it.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class LeaveFeedbackPopup : MonoBehaviour, IClosablePopup
	{
		[SerializeField]
		private Button _submitButton;
		public Text EmailField;
		public InputField TextField;
		public Toggle SignToggle;
		public GameObject MailTextBlock;
	    public GameObject[] MainBlock;
		public GameObject[] ThankYouBlock;

	    private LeaveFeedbackStates _state;


		public enum LeaveFeedbackStates
		{
            MainBlock,
            ThankYouBlock
		}

		public void Awake()
		{
            EmailField.text = SimpleSingleton<GlobalManager>.Instance.Prefs.Login;

            if (SignToggle != null)
			{
				// The key is written unconditionally just below, so the sign toggle stays visible
				// only the first time this popup wakes on a given prefs store; every later opening
				// hides it.
				if (CustomPlayerPrefs.HasKey("leavefeedbacktoggle"))
				{
					SignToggle.gameObject.SetActive(false);
				}
			}
			CustomPlayerPrefs.SetInt("leavefeedbacktoggle", 1);

            // Runs once here so the submit button starts disabled when the field opens empty.
            OnTextChanged();
		}

        public void UpdateBlock()
        {
            foreach (var gameObject in MainBlock)
	        {
	            gameObject.SetActive(_state == LeaveFeedbackStates.MainBlock);
	        }
            foreach (var gameObject in ThankYouBlock)
            {
                gameObject.SetActive(_state == LeaveFeedbackStates.ThankYouBlock);
            }
        }

		public void Submit()
		{
            // The state must change before UpdateBlock, which reads _state to hide every MainBlock
            // object and show every ThankYouBlock object.
            _state = LeaveFeedbackStates.ThankYouBlock;
			string str = TextField.text;
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SendFeedback(str, false);
            UpdateBlock();
		}

		public void Close()
		{
			Object.Destroy(gameObject);
		}

		public void Update()
		{
			PopupUpdater.CheckPressOutOfBounds(Close);
		}

	    public void CloseRequest()
	    {
	        Close();
	    }

        public void OnTextChanged()
        {
            this._submitButton.interactable = this.TextField.text.Length > 0;
        }
	}
}
