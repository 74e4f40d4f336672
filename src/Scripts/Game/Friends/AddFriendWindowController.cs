/*
 * Popup for searching users and sending a friend request. SearchClick sends the query and clears
 * the field. UpdateSearchContent then reads the stored "out.searchuser" result and fills a
 * toggle-group list of FriendInfo rows. ManageFriendsPrefabs makes sure there are enough row
 * objects, hides them all and lays them out in a column. UpdateSearchContent then shows one row
 * per result and sizes the content to fit. ConfirmClick sends a request for the selected row and
 * closes the popup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
	public class AddFriendWindowController : PopupSceneRoot
	{
		public ToggleGroup FriendsListContent;
		public InputField SearchInput;
		public Text SearchMessageDefault;
		public FriendInfo FriendPrefab;
		public Text CounterText;
		
		[SerializeField]
		private float _friendItemSize = 100;
		
		[SerializeField]
		private float _friendItemScale = 1;

		/// <summary>
		/// Row height after scaling, e.g. 100 × 0.8 = 80 units.
		/// </summary>
		private float FriendItemScaledSize
		{
			get
			{
				return _friendItemSize * _friendItemScale;
			}
		}
		
		public void CancelClick()
		{
			ClosePopup();
		}

		public void ConfirmClick()
		{
			// The body breaks after the first active toggle, so at most one request is sent; with
			// nothing selected, nothing happens.
			foreach (Toggle friend in FriendsListContent.ActiveToggles())
			{
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AddFriend(friend.GetComponent<FriendInfo>().UserState.Uid);
				CancelClick();
				break;
			}
		}

		public char ValidateInput(string text, int charIndex, char addedChar)
		{
			// Characters at code 31 and below, such as tab or newline, become char 0, which
			// InputField does not insert.
			if (addedChar <= 31)
			{
				addedChar = (char)0;
			}

			return addedChar;
		}
		
		public void SearchClick()
		{
			if (!string.IsNullOrEmpty(SearchInput.text))
			{
				SearchInput.onValidateInput = ValidateInput;
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchUser(SearchInput.text);
				SearchInput.text = string.Empty;
			}
		}

		public void Update()
		{
			SearchMessageDefault.gameObject.SetActive(!SearchInput.isFocused);
		}

		public void UpdateSearchContent()
		{
			ManageFriendsPrefabs();

			SearchUser searchUser = (SearchUser)SimpleSingleton<GlobalManager>.Instance.Requests["out.searchuser"];
			// This relies on ManageFriendsPrefabs having made at least UsersList.Count children.
			for (int i = 0; i < searchUser.UsersList.Count; i++)
			{
				FriendsListContent.transform.GetChild(i).gameObject.SetActive(true);
				FriendsListContent.transform.GetChild(i).GetComponent<FriendInfo>().Init(searchUser.UsersList[i], false, false);
			}

			CounterText.text = LocalizationHelper.GetString("users_found", CaseTranslator.Case.Upper) + ": " + searchUser.UsersList.Count;
			// Content height is results × scaled row size, e.g. 3 results at 100 gives 300.
			FriendsListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(FriendsListContent.GetComponent<RectTransform>().sizeDelta.x,
																					 searchUser.UsersList.Count * FriendItemScaledSize);
		}

		public void Init()
		{
			ManageFriendsPrefabs();
			CounterText.text = string.Empty;
			// Before any search, the content gets a fixed height of 320.
			FriendsListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(FriendsListContent.GetComponent<RectTransform>().sizeDelta.x,
																					 320);

			SearchInput.onValidateInput = ValidateInput;
		}

		private void ManageFriendsPrefabs()
		{
			SearchUser searchUser = (SearchUser)SimpleSingleton<GlobalManager>.Instance.Requests["out.searchuser"];
			// Rows are only ever created here. When there are more children than results, the
			// extra rows are kept and simply stay hidden.
			if (FriendsListContent.transform.childCount != searchUser.UsersList.Count)
			{
				// Runs (results − children) times, e.g. 5 results and 2 rows adds 3 prefabs; a
				// negative difference skips the loop.
				for (int i = searchUser.UsersList.Count - FriendsListContent.transform.childCount; i > 0; --i)
				{
					GameObject friendPrefab = Instantiate(SimpleSingleton<Localization.ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("FriendPrefab"));
					if (friendPrefab != null)
					{
						// Assigning transform.parent keeps world scale, so local scale is reset to
						// one; the layout loop below then applies the item scale.
						friendPrefab.transform.parent = FriendsListContent.transform;
						friendPrefab.transform.localScale = Vector3.one;
					}
				}
			}

			for (int i = 0; i < FriendsListContent.transform.childCount; i++)
			{
				FriendsListContent.transform.GetChild(i).gameObject.SetActive(false);

				FriendsListContent.transform.GetChild(i).gameObject.transform.localScale = new Vector3(_friendItemScale, _friendItemScale, 1);
				
				// Rows stack downward, with row i centred at -(size/2 + size·i): a size of 100
				// gives -50, -150, -250. The x position is fixed at -31.
				FriendsListContent.transform.GetChild(i).gameObject.transform.localPosition =
					new Vector3( -31, -FriendItemScaledSize / 2 - FriendItemScaledSize * i, 0);

				// Putting every toggle in one group lets only one row be selected at a time.
				FriendsListContent.transform.GetChild(i).GetComponent<Toggle>().group = FriendsListContent;
			}
		}
	}
}
