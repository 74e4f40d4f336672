// Stand-in for the Easy Movie Texture video component (MediaPlayerCtrl): holds the player state and raises its callbacks; no video is decoded, so every clip plays as zero length.
using UnityEngine;

/// <summary>
/// A video player with no decoder: Load opens the clip and raises OnReady on the next Update
/// (then starts playing if m_bAutoPlay); a playing clip has no frames, so on the next Update it
/// reaches its end and raises OnEnd, unless m_bLoop, which keeps it playing from the start. The seek
/// bar reads 0 before the end and 1 at the end.
/// </summary>
public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoReady();

    public delegate void VideoEnd();

    private enum PlayerState
    {
        NotReady,
        Loading,
        Ready,
        Playing,
        Paused,
        Stopped,
        End
    }

    public bool m_bAutoPlay = true;
    public bool m_bLoop;

    public VideoReady OnReady;
    public VideoEnd OnEnd;

    private PlayerState _state = PlayerState.NotReady;
    private string _fileName;
    private float _seekBarValue;

    /// <summary>Opens a clip; OnReady follows on the next Update.</summary>
    public void Load(string strFileName)
    {
        _fileName = strFileName;
        _seekBarValue = 0f;
        _state = PlayerState.Loading;
    }

    /// <summary>Closes the clip.</summary>
    public void UnLoad()
    {
        _fileName = null;
        _seekBarValue = 0f;
        _state = PlayerState.NotReady;
    }

    /// <summary>Plays the loaded clip from the current position (from the start after it ended).</summary>
    public void Play()
    {
        if (_state == PlayerState.NotReady || _state == PlayerState.Loading)
        {
            return;
        }
        if (_state == PlayerState.End)
        {
            _seekBarValue = 0f;
        }
        _state = PlayerState.Playing;
    }

    public void Pause()
    {
        if (_state == PlayerState.Playing)
        {
            _state = PlayerState.Paused;
        }
    }

    /// <summary>Stops playing and goes back to the start.</summary>
    public void Stop()
    {
        if (_state == PlayerState.Playing || _state == PlayerState.Paused || _state == PlayerState.End)
        {
            _state = PlayerState.Stopped;
        }
        _seekBarValue = 0f;
    }

    /// <summary>Moves to a position in milliseconds; a zero-length clip only has its start, so the bar goes to 0.</summary>
    public void SeekTo(int iSeek)
    {
        _seekBarValue = 0f;
    }

    /// <summary>Playback position from 0 to 1.</summary>
    public float GetSeekBarValue()
    {
        return _seekBarValue;
    }

    /// <summary>Moves to a position from 0 to 1.</summary>
    public void SetSeekBarValue(float fValue)
    {
        _seekBarValue = Mathf.Clamp01(fValue);
    }

    private void Update()
    {
        if (_state == PlayerState.Loading)
        {
            _state = PlayerState.Ready;
            if (OnReady != null)
            {
                OnReady();
            }
            if (m_bAutoPlay && _state == PlayerState.Ready)
            {
                Play();
            }
            return;
        }

        if (_state == PlayerState.Playing && !m_bLoop)
        {
            _state = PlayerState.End;
            _seekBarValue = 1f;
            if (OnEnd != null)
            {
                OnEnd();
            }
        }
    }
}
