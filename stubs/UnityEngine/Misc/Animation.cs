// Stand-in for Unity's UnityEngine.Animator, Animation and AnimationClip: they record what was asked of them; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        /// <summary>Seconds; a placeholder clip has none.</summary>
        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }

        public float weight { get; internal set; }
    }

    /// <summary>Keeps the state last entered (Play/CrossFade) and the triggers set. Controllers hold no clips here, so
    /// no clip is ever current.</summary>
    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private string _state;

        public void Play(string stateName)
        {
            _state = stateName;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            _state = stateName;
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name)
        {
            // A state entered by a layer-qualified name such as "Base Layer.Run" does not match
            // IsName("Run") here, whereas Unity matches either the full path or the short name.
            return _name != null && (_name == name || name.EndsWith("." + _name, System.StringComparison.Ordinal));
        }
    }

    /// <summary>Legacy animation: clips added by name; Play starts one, which then plays until Stop.</summary>
    public sealed class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private string _playing;

        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return _playing != null; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips[newName] = clip;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (!_clips.ContainsKey(clip.name ?? ""))
            {
                _clips[clip.name ?? ""] = clip;
            }
            return Play(clip.name ?? "");
        }

        public bool Play(string animation)
        {
            if (!_clips.ContainsKey(animation))
            {
                return false;
            }
            _playing = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return _playing == name;
        }

        public void Stop()
        {
            _playing = null;
        }
    }
}
