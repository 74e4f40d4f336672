using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;

using UnityEngine;

using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Класс панели игрока.
	/// </summary>

    public class PlayerRankInfoPanel : MonoBehaviour
    {
		#region поля на сцене

		public Text Name;
		public Text Rank;
		public Text MoneyInfo;
		public Image RankImage;
		public Button RankImageButton;
		public GameObject SelectedImage;
		public GameObject FrameImage;
		#endregion

		#region Методы Unity

		/// <summary>
		/// Вызывается при создании.
		/// </summary>
		void Start()
		{
			SelectedImage.SetActive(false);
		}

		#endregion
		#region методы, которые можно использовать
		/// <summary>
		/// Привязывает обрабочик сообшений (action) к кнопке аватар.
		/// </summary>
		public void Init(System.Action onAvatarClick)
		{
			// Each call adds another listener, so calling Init twice runs the callback twice per
			// click.
			RankImageButton.onClick.AddListener(() =>
				{
					ChangeSelectedState();
					onAvatarClick();
				});
		}
		/// <summary>
		/// Устанавливает состояние панели - Выбрана или не выбрана.
		/// </summary>
		public void ChangeSelectedState()
		{
			SelectedImage.SetActive(!SelectedImage.activeInHierarchy);
			// Reads the state just set, so the frame is always shown opposite to the selection
			// mark.
			FrameImage.SetActive(!SelectedImage.activeInHierarchy);
		}

		/// <summary>
		/// Обновляет данные на панеле.
		/// </summary>
		/// <param name="user">Юзер.</param>
		public void UpdateUser(UserState user)
		{
			Name.text = user.Name;
			// A rank of -1 shows only the rank name, without a number in brackets.
			Rank.text = SimpleSingleton<RanksStorage>.Instance.GetRankName(user.Rank) + (user.Rank == -1 ? string.Empty : (" (" + user.Rank + ")"));

			if (RankImage != null)
			{
				var avatar = user.Avatar;
				// With no avatar set the sprite already shown stays in place.
				if (!string.IsNullOrEmpty(avatar))
				{
					RankImage.sprite = SimpleSingleton<ResourceManager>.Instance.Load<Sprite>("profile", avatar);
				}
			}

			if (MoneyInfo != null)
			{
				MoneyInfo.text = user.GetMoneyBudget("credits") + string.Empty;
			}
		}
		#endregion
	}
}
