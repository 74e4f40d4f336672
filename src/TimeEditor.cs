/*
 * Serializable frame clock for frame-based animations. Update advances a fractional frame counter
 * by deltaTime times FramesCountPerSecond. CurFrameIndex turns that counter into a frame: it
 * subtracts the delay in frames, clamps to the start frame, maps by LoopType and mirrors for
 * IsReverse through ApplyAddParams. DoReset is a one-shot flag consumed by the next Update.
 */
using UnityEngine;

[System.Serializable]
public class TimeEditor
{
    //INIT DATA
    public bool DoReset;
    /// <summary>
    /// in seconds
    /// </summary>
    public float Delay;
    public bool IsReverse;
    /// <summary>
    /// Not serialized, so it holds its initializer of 24 unless code assigns it.
    /// </summary>
    [System.NonSerialized]
    public int FramesCount = 24;
    public int StartFrameIndex;
    public int FramesCountPerSecond = 24;
    public enum AnimationEaseType
	{
        Loop,
        PingPong,
        Once,
        ToEndFrame,
    }
	public AnimationEaseType LoopType;
	public int EndFrameIndex;

    //INTERNAL DATA
    float _timeSpent;
    float _curFrameIndex;

    public int ApplyAddParams(int frame)
    {
        if (IsReverse)
        {
            // Mirrors the index; with 24 frames, 0 becomes 23 and 5 becomes 18.
            return FramesCount - 1 - frame;
        }

        return frame;
    }

    public int CurFrameIndex
    {
        get
        {
            int realStartIndex = ApplyAddParams(StartFrameIndex);

			// Example with StartFrameIndex 0 and 24 frames per second: a 0.5 second delay
			// subtracts 12, so the index stays at the start frame until the counter passes 12.
			int frameIndex = (int)(_curFrameIndex - ( Delay * FramesCountPerSecond ) );

            if (frameIndex < realStartIndex)
                frameIndex = realStartIndex;

            switch (LoopType)
            {
                case AnimationEaseType.Loop:
                    {
                        return ApplyAddParams(frameIndex % FramesCount);
                    }
                case AnimationEaseType.Once:
                    {
                        return ApplyAddParams(Mathf.Min(FramesCount - 1, frameIndex));
                    }
                case AnimationEaseType.PingPong:
                    {
                        if (frameIndex < FramesCount)
                        {
                            return ApplyAddParams(frameIndex);
                        }

                        // Example with 24 frames: indices 24 to 46 run back from 22 down to 0 (48
                        // - index - 2), and anything later holds at 0.
                        if (frameIndex < FramesCount * 2 - 1)
                        {
                            return ApplyAddParams(FramesCount * 2 - frameIndex - 2);
                        }

                        return ApplyAddParams(0);
                    }
                case AnimationEaseType.ToEndFrame:
                    {
                        int animDuration = frameIndex - realStartIndex;
                        // An end frame before the start is reached by wrapping past the last frame.
                        int pureEndFrame = EndFrameIndex < realStartIndex ? EndFrameIndex + FramesCount - realStartIndex : EndFrameIndex - realStartIndex;
                        // Example with 24 frames, start 20 and end 5: pureEndFrame is 9. Indices
                        // 20 to 28 play by wrapping (26 gives 2), and from 29 on the result holds
                        // at 5.
                        if ( pureEndFrame <= animDuration)
                        {
                            return ApplyAddParams(EndFrameIndex % FramesCount);
                        }

                        return ApplyAddParams( frameIndex % FramesCount );
                    }
                default:
                    {
                        return -1;
                    }
            }
        }
    }

    public void Reset()
    {
        _curFrameIndex = ApplyAddParams(StartFrameIndex);
    }

    public void Update(float deltaTime)
    {
        if (DoReset)
        {
            // Resetting before advancing means the first index after a reset is already deltaTime
            // past the start.
            Reset();
            DoReset = false;
        }

        _curFrameIndex += deltaTime * FramesCountPerSecond;
    }
}
