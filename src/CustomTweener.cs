/*
 * Animates a colour property of this object's renderer material with HOTween. StartTween seeds the
 * ObjectToModify field from the material's named colour, then tweens that field toward EndValue;
 * while the tween runs, Update copies the field back into the material each frame. A tween starts
 * from Awake when PlayOnAwake is set, or when the Play flag is raised, and the completion callback
 * clears the running flag.
 */
using UnityEngine;
using Holoville.HOTween;

public class CustomTweener : MonoBehaviour
{
    public bool PlayOnAwake;
    /// <summary>
    /// Works as a trigger: Update clears it and calls StartTween, so each raise starts at most one
    /// tween.
    /// </summary>
    public bool Play;

    public Color EndValue;
    public bool IsLoop;
    public float Delay;
    public float Duration;
    public EaseType EaseType;
    public AnimationCurve Curve;
    public string ColorName;

    public Color ObjectToModify;

    bool _isRunning;

    void StartTween() 
    {
        if (_isRunning)
            return;

        _isRunning = true;

        if (this.GetComponent<Renderer>() != null && this.GetComponent<Renderer>().material != null && this.GetComponent<Renderer>().material.HasProperty(ColorName))
        {
            ObjectToModify = this.GetComponent<Renderer>().material.GetColor(ColorName);
        }


        TweenParms parms = new TweenParms();

        parms.Prop("ObjectToModify", EndValue);
        parms.OnComplete(CompleteCallback);
        // With IsLoop the loop count is -1, which HOTween repeats without end, so the completion
        // callback is not reached and Update keeps writing the colour.
        parms.Loops(IsLoop ? -1 : 1);
        parms.Delay(Delay);
        if (EaseType == EaseType.AnimationCurve)
            parms.Ease(Curve);
        else
            parms.Ease(EaseType);

        HOTween.To(this, Duration, parms);
    }

    void CompleteCallback()
    {
        _isRunning = false;
    }

    void Awake() 
    {
        if (PlayOnAwake)
        {
            StartTween();
        }
    }

    void Update() 
    {
        if (_isRunning)
        {
            if (this.GetComponent<Renderer>() != null && this.GetComponent<Renderer>().material != null && this.GetComponent<Renderer>().material.HasProperty(ColorName))
            {
                this.GetComponent<Renderer>().material.SetColor(ColorName, ObjectToModify);
            }
        }

        if (Play)
        {
            Play = false;
            StartTween();
        }
    }
}
