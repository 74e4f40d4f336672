/*
 * Drives the end-turn button. SetActive, ButtonDown and ButtonUp switch between the active image,
 * the hand hint and the drag arrows, and _btnPressed keeps the hand hidden while the button is
 * held. Each frame Update maps the parent slider's vertical position onto the arrow mask of the
 * GameManager's end-turn button and recolours the turn timer. Once the timer fill drops below
 * 0.166 it shows a one-time end-turn hint and, on the player's turn, turns red, shows the board
 * timer, and plays a tick with a pulse each time the timer text changes.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class NextTurnButton : MonoBehaviour
	{
		public void SetActive(bool activeFlag)
		{
			this._isActive = activeFlag;
			// Deactivating also cancels a press and hides the arrows, so the arrows do not stay
			// visible after the button is switched off.
			if (!this._isActive)
			{
				this._btnPressed = false;
				if (this.ActiveArrows != null)
				{
					this.ActiveArrows.SetActive(false);
				}
			}
			if (this.ActiveImage != null)
			{
				this.ActiveImage.SetActive(activeFlag);
			}
			if (!this._btnPressed && this.ActiveHand != null)
			{
				this.ActiveHand.SetActive(activeFlag);
			}
		}

		public void Start()
		{
			// Update overwrites this colour on the next frame in every branch.
			this.TimerImage.color = new Color(0f, 255f, 244f);
			this._sliderGroup = base.transform.parent.gameObject;
		}

		public void ButtonDown()
		{
			this._btnPressed = true;
			if (this._isActive)
			{
				if (this.ActiveHand != null)
				{
					this.ActiveHand.SetActive(false);
				}
				if (this.ActiveArrows != null)
				{
					this.ActiveArrows.SetActive(true);
				}
			}
		}

		public void ButtonUp()
		{
			this._btnPressed = false;
			if (this.ActiveArrows != null)
			{
				this.ActiveArrows.SetActive(false);
			}
			if (this.ActiveHand != null)
			{
				this.ActiveHand.SetActive(this._isActive);
			}
		}

		public void Update()
		{
			if (this.ActiveArrows && this.ActiveArrows.activeSelf)
			{
				float y = this._sliderGroup.transform.localPosition.y;
				// ArrowLife = -0.5 * (y + 290) / 679, where 679 is the span from _minPosY to
				// _maxPosY: y = -290 gives 0 and y = 389 gives -0.5. The value is written to the
				// mask of GameManager's EndTurnButton.
				NoSingleton<GameManager>.Instance.EndTurnButton.GetComponent<NextTurnButton>().ArrowMask.ArrowLife = -0.5f * (y - _minPosY) / 679f;
			}
			if (this.TimerImage.fillAmount < 0.166f)
			{
				// _showWarning is re-armed whenever the fill rises back above the threshold, so
				// the hint appears once per low-timer period.
				if (this._showWarning)
				{
					this._showWarning = false;
					NoSingleton<GameManager>.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.EndTurn, CustomObject.Empty);
				}
				if (NoSingleton<GameManager>.Instance.IsPlayerTurn)
				{
					this.TimerImage.color = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);
					NoSingleton<GameManager>.Instance.BoardGameObject.TimerGameObject.SetActive(true);
					// Comparing against the last text seen makes the tick sound and the 0.4 s yoyo
					// pulse fire once per change of the displayed value, not once per frame.
					if (NoSingleton<GameManager>.Instance.BoardGameObject.TimerText.text != this._previousTimerValue)
					{
						this._previousTimerValue = NoSingleton<GameManager>.Instance.BoardGameObject.TimerText.text;
						UnitySingleton<AudioStorage>.Instance.PlayCustomSound("sfx_timer", false);
						NoSingleton<GameManager>.Instance.BoardGameObject.TimerText.transform.localScale = Vector3.one;
						HOTween.To(NoSingleton<GameManager>.Instance.BoardGameObject.TimerText.transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1.1f)).Loops(1, LoopType.Yoyo));
					}
				}
				else
				{
					this.TimerImage.color = new Color32(byte.MaxValue, 0, 0, 180);
				}
			}
			else
			{
				this._showWarning = true;
				NoSingleton<GameManager>.Instance.BoardGameObject.TimerGameObject.SetActive(false);
				if (NoSingleton<GameManager>.Instance.IsPlayerTurn)
				{
					this.TimerImage.color = new Color32(0, byte.MaxValue, 244, byte.MaxValue);
				}
				else
				{
					this.TimerImage.color = new Color32(0, byte.MaxValue, 244, 110);
				}
			}
		}

		private const float _minPosY = -290f;

		private const float _maxPosY = 389f;

		private const float _minOffsetToChangeTurn = 0.2f;

		private const float _allDistanceForMouse = 0.441f;

		public GameObject ActiveImage;

		public Image TimerImage;

		public GameObject ActiveHand;

		public GameObject ActiveArrows;

		public ArrowTouchMove ArrowMask;

		private GameObject _sliderGroup;

		private bool _isActive;

		private bool _btnPressed;

		private bool _showWarning = true;

		private string _previousTimerValue = "0";
	}
}
