// Stand-in for the HOTween plug-in (Holoville.HOTween): the ease, loop and callback kinds that the game names.
namespace Holoville.HOTween
{
    /// <summary>The easing curves the game names; AnimationCurve means "use the curve given to TweenParms.Ease".</summary>
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInExpo,
        EaseOutExpo,
        EaseInBack,
        EaseOutBack,
        AnimationCurve
    }

    /// <summary>What happens when a loop ends and another one begins.</summary>
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Every other loop runs back to the start, with the ease mirrored in time.</summary>
        Yoyo,
        /// <summary>Every other loop runs back to the start, with the same ease shape as the way out.</summary>
        YoyoInverse,
        /// <summary>Each loop continues from where the previous one ended, by the same change.</summary>
        Incremental
    }

    /// <summary>The moments a callback can be attached to with ApplyCallback.</summary>
    public enum CallbackType
    {
        OnStart,
        OnUpdate,
        OnStepComplete,
        OnComplete
    }
}
