/*
 * Plays the gate animation. LoadNextScene cuts straight to the Loading_anim state, and IsPlaying
 * reports whether a clip is running. Both do nothing, or return false, when the object has no
 * Animator.
 */
namespace Assets.Scripts.Engine
{
    using UnityEngine;

    public class GatesScript : UnitySingleton<GatesScript>
    {
        private Animator _animator;

        protected override void LateAwake()
        {
            base.LateAwake();

            _animator = GetComponent<Animator>();
        }

        public void Update()
        {
        }

        public void LoadNextScene()
        {
            if (_animator == null)
            {
                return;
            }

            _animator.CrossFade("Loading_anim", 0f);
        }

        public bool IsPlaying()
        {
            if (_animator == null)
            {
                return false;
            }

            // Layer 0 counts as playing whenever its current state carries at least one clip.
            int length = _animator.GetCurrentAnimatorClipInfo(0).Length;
            return length > 0;
        }
    }
}
