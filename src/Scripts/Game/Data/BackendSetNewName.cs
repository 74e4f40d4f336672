/*
 * Handles the server's reply to a nickname change request. Init copies the result code, the new
 * name and a cooldown in seconds into one ChangeNameData, and Perfom then reads it. On success the
 * name goes into the shared "userstate" response first, and only then are the open popups updated
 * and a success message shown. On failure the change-name popup's input handler is re-run and an
 * error popup is chosen by result code.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
	public class ChangeNameData
	{
		/// <summary>
		/// Result code: 0 is success and 1 to 7 each pick an error message in Perfom. Any other
		/// value shows no popup beyond refreshing the input field.
		/// </summary>
		public int Rc;

		public string Name;

		/// <summary>
		/// Cooldown in seconds, read only when Rc is 5.
		/// </summary>
		public uint Seconds;
	}

	public class SetNewName : BaseResponse
	{
		/// <summary>
		/// Each delegate resets its field to a default (0 or an empty name) when called for that
		/// key, so a reply with no "rc" is treated as success.
		/// </summary>
		public override Interfaces.IResponse Init(JSONObject json)
		{
			json.GetField(ref this._data.Rc, "rc", delegate(string s)
			{
				this._data.Rc = 0;
			});
			json.GetField(ref this._data.Name, "signature", delegate(string s)
			{
				this._data.Name = string.Empty;
			});
			json.GetField(ref this._data.Seconds, "nickname_cooldown_time", delegate(string s)
			{
				this._data.Seconds = 0U;
			});
			return this;
		}

		public override Interfaces.IResponse CreateInstance()
		{
			return new SetNewName();
		}

		public override void Perfom()
		{
			if (this._data.Rc == 0)
			{
				UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
				userState.SetNewName(this._data.Name);
			}
			ChangeNamePopupController changeNamePopupController = SimpleSingleton<PopupController>.Instance.Get<ChangeNamePopupController>();
			if (this._data.Rc == 0)
			{
				if (changeNamePopupController != null)
				{
					changeNamePopupController.CloseRequest();
				}
				SettingsPopupController settingsPopupController = SimpleSingleton<PopupController>.Instance.Get<SettingsPopupController>();
				if (settingsPopupController != null)
				{
					settingsPopupController.UpdateAccountVisualPart();
				}
				SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("nickname_successfully_changed"));
			}
			else
			{
				if (changeNamePopupController != null)
				{
					changeNamePopupController.OnInputFieldChanged();
				}
				if (this._data.Rc == 1)
				{
					this.ShowErrorPopup("new_name_is_too_short", true);
				}
				else if (this._data.Rc == 2)
				{
					this.ShowErrorPopup("new_name_is_too_long", true);
				}
				else if (this._data.Rc == 3)
				{
					this.ShowErrorPopup("new_name_contains_error_symbols", true);
				}
				else if (this._data.Rc == 4)
				{
					this.ShowErrorPopup("new_name_must_begin_with_letter", true);
				}
				else if (this._data.Rc == 5)
				{
					string message = SimpleSingleton<Strings>.Instance.GetString("invalid_new_name_period");
					TimeSpan timeSpan = TimeSpan.FromSeconds((double)this._data.Seconds);
					// TimeSpan.Days truncates, so the +1 counts the partial day: 90000 s (1 day 1
					// hour) gives 2, and 0 s gives 1.
					int daysLeft = timeSpan.Days + 1;
					message = message + " " + daysLeft + " ";
					// The word is picked by last digit and tens digit: 1 and 21 get "day_after_1",
					// 3 and 24 get "days_after_2_3_4", and 11, 13 and 25 get "days".
					if (daysLeft % 10 == 1 && daysLeft / 10 != 1)
					{
						message = message + SimpleSingleton<Strings>.Instance.GetString("day_after_1") + ".";
					}
					else if (daysLeft % 10 >= 2 && daysLeft % 10 <= 4 && daysLeft / 10 != 1)
					{
						message = message + SimpleSingleton<Strings>.Instance.GetString("days_after_2_3_4") + ".";
					}
					else
					{
						message = message + SimpleSingleton<Strings>.Instance.GetString("days") + ".";
					}
					// The message is already localized text, so it is passed with
					// withFormattingText false to skip a second lookup.
					this.ShowErrorPopup(message, false);
				}
				else if (this._data.Rc == 6)
				{
					this.ShowErrorPopup("new_name_is_used", true);
				}
				else if (this._data.Rc == 7)
				{
					this.ShowErrorPopup("new_name_equal_old_one", true);
				}
			}
		}

		/// <summary>
		/// When withFormattingText is true, error is a string key looked up in Strings; otherwise
		/// it is shown as given. Either way the popup is flagged as an error.
		/// </summary>
		private void ShowErrorPopup(string error, bool withFormattingText = true)
		{
			GameObject gameObject = SimpleSingleton<PopupController>.Instance.ShowInformationPopup();
			InformationPopup component = gameObject.GetComponent<InformationPopup>();
			component.IsError = true;
			if (withFormattingText)
			{
				component.SetContentText(SimpleSingleton<Strings>.Instance.GetString(error));
			}
			else
			{
				component.SetContentText(error);
			}
		}

		public Action<ChangeNameData> OnPerformAction;

		/// <summary>
		/// Shared by Init and Perfom, so Init must run before Perfom.
		/// </summary>
		private ChangeNameData _data = new ChangeNameData();
	}
}
