/*
 * Keeps a scrolled source rect and a destination transform in step with the card field. Each
 * change of the field's total offset stops scrolling, resets the source to the top and resizes its
 * height to TotalYOffset. Every frame the source's local position is copied to the destination,
 * and scrolling is disabled while a card preview shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder {
	public class CopyScrollPosition : MonoBehaviour {
		[SerializeField] private DeckBuilderCardField _cardField;

		[SerializeField] private ScrollRect _srcScrollRect;
		private ScrollRectHelper _scrollRectHelper;

		[SerializeField] private RectTransform _src;

		[SerializeField] private Transform _dest;

		private float _oldYOffset;

		private void Awake() {
			_cardField.TotalOffsetChanged += DoWhenTotalOffsetChanged;
			// Run once so the source has the right height before the first offset change arrives.
			DoWhenTotalOffsetChanged();
			// The helper is added in Awake but initialised in Start with the field's scroll
			// callback.
			if ( _scrollRectHelper == null ) {
				_scrollRectHelper = _srcScrollRect.gameObject.AddComponent<ScrollRectHelper>();
			}
		}

		private void Start() {
			_scrollRectHelper.Init( _cardField.OnScrollDeck );
		}

		private void OnDestroy() {
			_cardField.TotalOffsetChanged -= DoWhenTotalOffsetChanged;
		}

		private void DoWhenTotalOffsetChanged() {
			// Zeroing velocity stops leftover inertia from pushing the rect after the reset below.
			_srcScrollRect.velocity = new Vector2( 0, 0 );
			_src.anchoredPosition = new Vector2( _src.anchoredPosition.x, 0 );
			_src.sizeDelta = new Vector2( _src.sizeDelta.x, _cardField.TotalYOffset );
		}

		public void Update() {
			_srcScrollRect.enabled = !_cardField.IsCardPreviewShowing;
			_dest.transform.localPosition = this._src.transform.localPosition;
		}
	}
}
