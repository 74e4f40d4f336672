/*
 * Two-step popup for merging an email profile. Stage 0 sends the entered email to the auth
 * service's register/mailservices endpoint; on success, stage 2 takes a code that is sent back
 * with the email to finish the merge. Each request carries the session sid and a JSON event.
 * Update re-evaluates the button states every frame and lets Return either trigger the active
 * stage or dismiss an information popup. The close button records merge status 1, while a
 * successful finish records 2 and logs out after confirmation.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.XSF;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.Core.UiInfluenceBinder;
using Assets.Scripts.UI.SceneContollers.Popups;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class MergeToSteamPopupController : PopupSceneRoot
	{
		public GameObject Stage0;
		public GameObject Stage2;
		public GameObject Loading;

		public Button SendEmailButton;
		public Button RestorePassButton;
		public Button CloseButton;

		public InputField EmailField;
		public InputField CodeField;

		/// <summary>
		/// Set when a request starts and cleared in its response callback. Update folds it into
		/// both buttons' interactable state, which also gates the Return shortcut, so a pending
		/// request can't be sent twice.
		/// </summary>
		private bool _buttonsBlocker;

		private string Email
		{
			get
			{
				return EmailField.text;
			}
		}

		private string Code
		{
			get
			{
				return CodeField.text;
			}
		}

		protected override void OnConstruct()
		{
			base.OnConstruct();
			// Loading and Stage2 start hidden; only the email stage is shown, with focus in the
			// email field.
			DisableAll();
			Stage0.SetActive(true);
			EmailField.Select();
		}

		protected override void RegisterUiInfluences()
		{
			base.RegisterUiInfluences();
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(SendEmailButton), Stage0Apply);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(RestorePassButton), Stage2Apply);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(CloseButton), Close);
		}

		private void ShowError(string error)
		{
			InformationPopup popup = SimpleSingleton<PopupController>.Instance.ShowInformationPopup().GetComponent<InformationPopup>();
			popup.IsError = true;
			popup.SetContentText(SimpleSingleton<Strings>.Instance.GetString(error));
		}

		private JSONObject BuildSendTokenRequest()
		{
			JSONObject jsonObject = new JSONObject();
			jsonObject.AddField("type", "in.startMergeEmailProfile");
			jsonObject.AddField("email", Email);
			return jsonObject;
		}

		private JSONObject BuildFinishMergeRequest()
		{
			JSONObject jsonObject = new JSONObject();
			jsonObject.AddField("type", "in.finishMergeEmailProfile");
			jsonObject.AddField("email", Email);
			// The code is lower-cased before sending, so entering it in upper case gives the same
			// token.
			jsonObject.AddField("token", Code.ToLower());
			return jsonObject;
		}

		private void DisableAll()
		{
			Stage0.SetActive(false);
			Stage2.SetActive(false);
			Loading.SetActive(false);
		}

		public void Stage0Apply()
		{
			_buttonsBlocker = true;
			SimpleSingleton<RequestsController>.Instance.CreateRequest("register/mailservices", new Dictionary<string, string>
			{
				{
					"event",
					BuildSendTokenRequest().ToString()
				},
				{
					"sid",
					SimpleSingleton<GlobalManager>.Instance.Prefs.Sid
				}
			}, delegate(WWWResponse response)
			{
				_buttonsBlocker = false;
				// Response codes map as follows: 0 advances to the code stage, 2 shows
				// user_not_found, 4 shows ui_Auth_p_Error_EMailTaken, and any other code shows
				// unknown_error.
				if (response.RC == 0)
				{
					Stage0.SetActive(false);
					Stage2.SetActive(true);
					CodeField.Select();
				}
				else if (response.RC == 2)
				{
					ShowError("user_not_found");
				}
				else if (response.RC == 4)
				{
					ShowError("ui_Auth_p_Error_EMailTaken");
				}
				else
				{
					ShowError("unknown_error");
				}
			}, WWWRequest.UrlType.AuthUrl);
		}

		public void Stage2Apply()
		{
			_buttonsBlocker = true;
			SimpleSingleton<RequestsController>.Instance.CreateRequest("register/mailservices", new Dictionary<string, string>
			{
				{
					"event",
					BuildFinishMergeRequest().ToString()
				},
				{
					"sid",
					SimpleSingleton<GlobalManager>.Instance.Prefs.Sid
				}
			}, delegate(WWWResponse response)
			{
				_buttonsBlocker = false;
				if (response.RC == 0)
				{
					// Logout waits until the player dismisses the connected-profiles message. Its
					// CloseAction stops scene-loader coroutines, logs out and destroys this popup
					// through InternalClose rather than Close, so the status 2 set below is not
					// overwritten with 1.
					SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("profiles_connected")).GetComponent<InformationPopup>().CloseAction = delegate
					{
					UnitySingleton<SceneLoader>.Instance.StopAllCoroutines();
						UnitySingleton<MainMenuManager>.Instance.Logout(true);
						InternalClose();
					};
					SimpleSingleton<MergeToSteamAccountController>.Instance.SetMergeStatus(2, true);
				}
				else if (response.RC == 2)
				{
					ShowError("incorrect_code");
				}
				else
				{
					ShowError("unknown_error");
				}
			}, WWWRequest.UrlType.AuthUrl);
		}

		/// <summary>
		/// Destroys the popup without touching the merge status, unlike Close.
		/// </summary>
		private void InternalClose()
		{
			Object.DestroyImmediate(gameObject);
		}

		public void Close()
		{
			SimpleSingleton<MergeToSteamAccountController>.Instance.SetMergeStatus(1, true);
			InternalClose();
		}

		public void Update()
		{
			SendEmailButton.interactable = (AuthorizationHelper.IsValidEmail(Email) && !_buttonsBlocker);
			// The code button needs at least 5 characters; e.g. "abcd" keeps it disabled, while
			// "abcde" enables it if no request is pending.
			RestorePassButton.interactable = (Code.Length >= 5 && !_buttonsBlocker);
			// While an information popup is open, Return closes the last popup instead of
			// submitting, so an error message can be dismissed from the keyboard.
			if (!SimpleSingleton<PopupController>.Instance.HasPopup<InformationPopup>())
			{
				if (Stage0.activeSelf && SendEmailButton.interactable && Input.GetKeyDown(KeyCode.Return))
				{
					Stage0Apply();
				}
				else if (Stage2.activeSelf && RestorePassButton.interactable && Input.GetKeyDown(KeyCode.Return))
				{
					Stage2Apply();
				}
			}
			else if (Input.GetKeyDown(KeyCode.Return))
			{
				SimpleSingleton<PopupController>.Instance.RemoveLast();
			}
		}
	}
}
