/*
 * Positions and sizes a tutorial highlight frame. It can track a position provider each frame and
 * mirrors a followed object's active state onto the frame effect. When DisableOnClick is set, it
 * hides itself on any key press.
 */
using Assets.A_A_Test_place.Script;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialFrameController : MonoBehaviour
    {
        public delegate Vector3 PositionDelegate();

        public GameObject FollowGameObject;
        public Image FrameImage;
        private EffectSkeleton _frameEffect;
        public PositionDelegate GetPosition;
        private bool _disableOnClick;

        public bool DisableOnClick
        {
            get { return _disableOnClick; }
            set { _disableOnClick = value; }
        }

        public void SetPosition(Vector3 position)
        {
            // Z is lowered by 1 from the given position, e.g. (5, 3, 0) becomes (5, 3, -1).
            transform.position = position - new Vector3(0, 0, 1);
        }

        public void SetSize(Vector3 size)
        {
            // Adds 50 units to each axis as a margin, e.g. a 200x100 target gives a 250x150 frame.
            FrameImage.GetComponent<RectTransform>().sizeDelta = size +
                                                                 new Vector3(50, 50);
        }

        private void Start()
        {
            _frameEffect = GetComponent<EffectSkeleton>();
        }

        private void Update()
        {
            if (FollowGameObject != null)
                _frameEffect.IsEnabled = FollowGameObject.activeSelf;

            if (DisableOnClick)
            {
                if (Input.anyKeyDown)
                    Disable();
            }

            try
            {
                if (GetPosition != null)
                    transform.position = GetPosition();
            }
            catch
            {
                // A provider that throws is dropped, so the frame stays put instead of failing
                // every frame.
                GetPosition = null;
            }
        }

        public void Disable()
        {
            _frameEffect.ForceDisableEffect();
            Clear();
        }

        public void Clear()
        {
            // Unlike Disable, this leaves the effect state untouched and only drops the follow
            // hooks.
            GetPosition = null;
            DisableOnClick = false;
            FollowGameObject = null;
        }
    }
}
