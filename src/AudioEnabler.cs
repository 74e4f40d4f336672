/*
 * Keeps the sound and music volume levels in a persistent singleton, loading both from
 * CustomPlayerPrefs in LateAwake (default 1) and writing them back in Save. While the application
 * is unfocused, both levels are stashed and set to 0, then restored when focus returns.
 */
using Assets;
using Assets.Scripts.Engine;
using Assets.Scripts.Serialization;
using UnityEngine;

public class AudioEnabler : UnitySingleton<AudioEnabler>
{
    public const string AUDIO_VOLUME_KEY = "audio_volume";
    public const string MUSIC_VOLUME_KEY = "music_volume";

	public float AudioVolume { get; set; }
	public float MusicVolume { get; set; }
    private bool _isFocused;
    public bool IsFocused {
        get { return _isFocused; }
    }
    /// <summary>
    /// Sound level to bring back when focus returns; it is overwritten on each loss of focus.
    /// </summary>
    private float _oldAudioLevel = 1f;
    public float OldAudioLevel {
        get { return _oldAudioLevel; }
        set { _oldAudioLevel = value; }
    }
    
	private float _musicLevel = 1f;

	protected override void LateAwake()
	{
		this.DontDestroyAfterLogout();

		AudioVolume = CustomPlayerPrefs.GetFloat(AUDIO_VOLUME_KEY, 1.0f);
		MusicVolume = CustomPlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1.0f);
		
		_oldAudioLevel = AudioVolume;
		_musicLevel = MusicVolume;
		
        // Starting as focused means a first focus-gained event changes nothing.
        _isFocused = true;
	}

	public void Save()
	{
		CustomPlayerPrefs.SetFloat(AUDIO_VOLUME_KEY, AudioVolume);
		CustomPlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, MusicVolume);
		CustomPlayerPrefs.Save();
	}

	void OnApplicationFocus(bool focusStatus) {
		
	    // Acting only on a real change keeps a repeated loss of focus from stashing the zeros over
	    // the saved levels.
	    if (focusStatus != this._isFocused) {
	        if (focusStatus) {
	            AudioVolume = _oldAudioLevel;
	            MusicVolume = _musicLevel;
	            this._isFocused = true;
	        }
	        else {
	            // For example, a sound level of 0.6 is stashed, drops to 0 while unfocused, and
	            // returns to 0.6 on refocus.
	            _oldAudioLevel = AudioVolume;
	            _musicLevel = MusicVolume;
	            this._isFocused = false;
	            AudioVolume = 0;
	            MusicVolume = 0;
	        }
	    }
	}
	
	public void Update()
	{
		
	}
}
