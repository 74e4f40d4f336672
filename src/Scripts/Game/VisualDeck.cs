using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// A player's draw pile on the board: a stack of card backs whose height follows the number
	/// of cards left, and a flash when cards are drawn.
	/// </summary>
	public class VisualDeck : MonoBehaviour
	{
		public enum AnimType
		{
			Info,
			Warning,
			Error
		}

		public const int MAX_VISIBLE_CARDS = 30;

		public GameObject ChartBoardSizeGameObject;
		public SpriteRenderer[] Shirts;
		public Animation Animation;

		private int _count;

		public int Count
		{
			get { return _count; }
			set
			{
				_count = value;
				UpdateStack();
			}
		}

		/// <summary>
		/// Draws the deck with the card back the player chose.
		/// </summary>
		public void SetShirts(string shirtId)
		{
			var sprite = UnitySingleton<ShirtManager>.Instance.GetCardShirtSpriteById(shirtId);
			if (sprite == null || Shirts == null)
			{
				return;
			}
			foreach (var shirt in Shirts)
			{
				if (shirt != null)
				{
					shirt.sprite = sprite;
				}
			}
		}

		/// <summary>
		/// Info after a normal draw, Warning with one card left, Error with the deck empty.
		/// </summary>
		public void PlayAnimation(AnimType type)
		{
			if (Animation != null)
			{
				Animation.Play(type.ToString());
			}
		}

		private void UpdateStack()
		{
			if (Shirts == null || Shirts.Length == 0)
			{
				return;
			}
			// One card back per step of MAX_VISIBLE_CARDS / Shirts.Length cards, and at least one
			// while any card is left.
			var visible = _count <= 0 ? 0 : Mathf.Max(1, Mathf.CeilToInt(Shirts.Length * Mathf.Min(_count, MAX_VISIBLE_CARDS) / (float)MAX_VISIBLE_CARDS));
			for (var i = 0; i < Shirts.Length; i++)
			{
				if (Shirts[i] != null)
				{
					Shirts[i].gameObject.SetActive(i < visible);
				}
			}
		}
	}
}
