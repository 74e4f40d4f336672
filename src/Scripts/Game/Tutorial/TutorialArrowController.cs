/*
 * Drives a tutorial pointer arrow that can be turned to one of four directions, slid repeatedly
 * between two objects, swung back and forth, or made to track a position provider. Update runs the
 * optional per-frame callback and mirrors a followed object's active state onto the arrow effect.
 * It also hides everything on any key press when DisableOnClick is set. The move and rotate
 * animations share one tweener, which Clear and Disable kill along with every follow hook.
 */
using Assets.A_A_Test_place.Script;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialArrowController : MonoBehaviour
    {
        public delegate void ArrowDelegate();

        public delegate Vector3 PositionDelegate();

        public GameObject FollowGameObject;
        private EffectSkeleton _arrowEffect;
        public ArrowDelegate FollowArrow;
        public PositionDelegate GetPosition;
        private bool _disableOnClick;
        private Tweener _tweener;

        public bool DisableOnClick
        {
            get { return _disableOnClick; }
            set { _disableOnClick = value; }
        }

        private void Start()
        {
            _arrowEffect = GetComponent<EffectSkeleton>();
        }

        /// <summary>
        /// Unknown strings leave the rotation unchanged. The Z angles are measured from the "top"
        /// orientation, e.g. "left" is 90 and "right" is 270.
        /// </summary>
        public void SetDirection(string direction)
        {
            switch (direction)
            {
                case "top":
                    transform.localEulerAngles = Vector3.zero;
                    break;
                case "left":
                    transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case "right":
                    transform.localEulerAngles = new Vector3(0, 0, 270);
                    break;
                case "down":
                    transform.localEulerAngles = new Vector3(0, 0, 180);
                    break;
            }
        }

        private GameObject _from;
        private GameObject _to;

        public void InitMoveAnimation(GameObject from, GameObject to)
        {
            // Clearing GetPosition stops Update from overwriting the position the tween is
            // animating.
            GetPosition = null;
            _from = from;
            _to = to;

            // The previous tween is killed before the new loop starts, so two tweens never drive
            // the position at once.
            _tweener?.Kill();
            CreateArrowMoveAnimation();
        }

        public void InitRotateAnimation()
        {
            // From animates from a Z rotation of 180 back to the current angles over 0.8 s, and
            // Loops(-1, Yoyo) repeats this back and forth indefinitely.
            _tweener = HOTween.From(transform, .8f,
                new TweenParms().Prop("localEulerAngles", new Vector3(0f, 0f, 180f)).Loops(-1, LoopType.Yoyo));
        }

        /// <summary>
        /// Loops itself: each 0.8 s run snaps the arrow to _from and tweens it to _to, then
        /// OnComplete calls this method again, re-reading both positions so moved targets are
        /// picked up. A null endpoint ends the loop.
        /// </summary>
        private void CreateArrowMoveAnimation()
        {
            if (_from == null || _to == null)
            {
                _tweener?.Kill();
                return;
            }

            transform.position = _from.transform.position;
            _tweener = HOTween.To(transform, .8f,
                new TweenParms()
                    .Prop("position", _to.transform.position)
                    .OnComplete(CreateArrowMoveAnimation));
        }

        private void Update()
        {
            if (FollowArrow != null)
                FollowArrow();

            if (FollowGameObject != null)
                _arrowEffect.IsEnabled = FollowGameObject.activeSelf;

            if (DisableOnClick)
            {
                if (Input.anyKeyDown)
                    Disable();
            }

            // A provider that throws is dropped, so the arrow stays where it last was instead of
            // failing every frame.
            try
            {
                if (GetPosition != null)
                    transform.position = GetPosition();
            }
            catch
            {
                GetPosition = null;
            }
        }

        public void Disable()
        {
            _arrowEffect.ForceDisableEffect();
            Clear();
        }

        public void Clear()
        {
            FollowArrow = null;
            GetPosition = null;
            FollowGameObject = null;
            DisableOnClick = false;
            _tweener?.Kill();
        }
    }
}
