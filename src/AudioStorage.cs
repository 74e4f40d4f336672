/*
 * Plays one-shot sound effects. Each call creates a child object named "audio" with its own
 * AudioSource, assigns a clip, plays it, and destroys the object 60 seconds later. Card sounds
 * load from the "sound" resource collection by a name built from the card id and an action. One of
 * the numbered variants is picked at random, and the "default" id is used when nothing is found.
 * Tactic sounds come from their own collection, and clips assigned in the inspector cover attacks
 * and card handling.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using AssetBundles;
using UnityEngine;
using Assets.Scripts.AssetManagement;

public class AudioStorage : UnitySingleton<AudioStorage>
{
    public const string SOUND_COLLECTION = "sound";

	public const string TACTIC_SOUND_COLLECTION = "tacticactivationsound"; 

    public const string DEFAULT_CARD_ACTION_KEY = "default";

    public const string DAMAGE_ACTION_KEY = "se_damage";

    public const string REVEAL_ACTION_KEY = "deploy";

    public const string ACTION_KEY = "effect";

    public const string ATTACK_ACTION_KEY = "attack";

    public const string DEATH_ACTION_KEY = "death";
    
    public const string CONTINGENCY_ACTION_KEY = "se_contingency";

    public const string SELECT_ACTION_KEY = "se_select";

    public AudioClip[] Attack;

    public AudioClip CardTouch;

    public AudioClip CardTake;

    public AudioClip CardReceive;

    public AudioClip Explosion;

    public AudioClip Btn1Clk;

    public AudioClip Btn2Clk;

    public AudioClip Btn3Clk;

    public AudioClip Btn4Clk;

    private AudioSource _src;

    private List<AudioClip> _tempAudioContainer;

    /// <summary>
    /// Card ids whose sounds are taken from another card's id. The swap happens before the numeric
    /// suffix is stripped.
    /// </summary>
    private Dictionary<string, string> _soundOverrides;

    public AudioStorage()
    {
        _tempAudioContainer = new List<AudioClip>();

        var d = new Dictionary<string, string>();
        d.Add("neut_u_Infantry", "terr_u_Guardsmen");
        _soundOverrides = d;
    }

    /// <summary>
    /// With the flag set, the source's volume follows AudioVolume for its whole life. Without it,
    /// the volume is fixed at creation: AudioVolume when focused, OldAudioLevel otherwise.
    /// </summary>
    private AudioSource CreateGO(bool addAudioEnabler = true)
    {
        var go = new GameObject("audio");
        go.transform.parent = transform;

        // The object lives 60 seconds whatever the clip length, so a longer clip ends when the
        // object is destroyed.
        Destroy(go, 60f);

        var source = go.AddComponent<AudioSource>();

	    if (addAudioEnabler)
	    {
		    // This must come after the AudioSource is added, because the controller's Awake runs
		    // inside AddComponent, looks the source up and sets its volume.
		    go.AddComponent<AudioItemVolumeController>();
	    }
	    else
	    {
		    if (UnitySingleton<AudioEnabler>.Instance.IsFocused)
		    {
			    source.volume = UnitySingleton<AudioEnabler>.Instance.AudioVolume;
		    }
		    else
		    {
			    source.volume = UnitySingleton<AudioEnabler>.Instance.OldAudioLevel;
		    }
	    }

	    return source;
    }

    private AudioClip LoadAudioClip(string uniquedId, string action, int index = -1)
    {
	    // The name is the id, two underscores, the action, then the index when it is not negative.
	    // ("x", "attack", -1) gives "x__attack", and ("x", "attack", 2) gives "x__attack2".
	    return SimpleSingleton<ResourceManager>.Instance.Load<AudioClip>(SOUND_COLLECTION, uniquedId + "__" + action + (index >= 0 ? "" + index : ""));
    }

	public void PlayTacticActivationSound(string uniqueId)
	{
		var clipTA = SimpleSingleton<ResourceManager>.Instance.Load<AudioClip>(TACTIC_SOUND_COLLECTION, uniqueId);

		if (clipTA != null)
		{
			var sourceTA = CreateGO();
			sourceTA.clip = clipTA;
			sourceTA.Play();
		}
	}

    public void PlayCardActionSound(string uniqueId, string action)
    {
        if (uniqueId == null)
        {
            PlayCardActionSound(DEFAULT_CARD_ACTION_KEY, action);
            return;
        }
        if (_soundOverrides.ContainsKey(uniqueId))
        {
            uniqueId = _soundOverrides[uniqueId];
        }

        // Strips a trailing underscore plus one or two digits, so "terr_u_Guardsmen_2" becomes
        // "terr_u_Guardsmen". Ids without such a suffix pass through unchanged.
        var pattern = "(\\w+_\\w+_\\w+)_[0-9]{1,2}";
        var regex = new Regex(pattern);
        Match m = regex.Match(uniqueId);
        if (m.Success && m.Groups.Count > 1)
        {
            uniqueId = m.Groups[1].Value;
        }

        // Shared scratch list, cleared on each call, including the fallback call.
        _tempAudioContainer.Clear();

        var i = -1;
        AudioClip clip = null;

        // i++ runs after the load, so the first pass loads the unindexed name, and the i == 0 test
        // carries on even if that name is missing. Variants 0, 1, 2 and so on then load until the
        // first missing one. With "x__attack", "x__attack0" and "x__attack1" present, all three
        // are collected.
        while (null != (clip = LoadAudioClip(uniqueId, action, i++)) || i == 0)
        {
            if (clip != null)
            {
                _tempAudioContainer.Add(clip);
            }
        }

        if (_tempAudioContainer.Count > 0)
        {
            var source = CreateGO();
            source.clip = _tempAudioContainer[Random.Range(0, _tempAudioContainer.Count)];
            source.Play();
        }
        else if (uniqueId != DEFAULT_CARD_ACTION_KEY)
        {
            // The default id never falls back again, which ends the recursion.
            PlayCardActionSound(DEFAULT_CARD_ACTION_KEY, action);
        }
    }

    /// <summary>
    /// Returns null without creating an object when the key has no clip.
    /// </summary>
    public AudioSource PlayCustomSound(string soundKey, bool addAudioListener = true)
    {
        var clip = SimpleSingleton<ResourceManager>.Instance.Load<AudioClip>(SOUND_COLLECTION, soundKey);
        if (clip == null)
            return null;

        var source = CreateGO(addAudioListener);
        source.clip = clip;
        source.Play();
        return source;
    }

    public void PlayCustomSound(AudioClip clip)
    {
        var source = CreateGO();
        source.clip = clip;
        source.Play();
    }

    public void PlayAttack()
    {
        if (Attack == null || Attack.Length == 0)
        {
            return;
        }
        var source = CreateGO();
        // The integer overload excludes the upper bound, so every index from 0 to Length - 1 can
        // be picked.
        source.clip = Attack[Random.RandomRange(0, Attack.Length)];
        source.Play();
    }

    public void PlayCardTouch()
    {
        if (CardTouch == null)
        {
            return;
        }
        var source = CreateGO();
        source.clip = CardTouch;
        source.Play();
    }

    public void PlayCardTake()
    {
        var source = CreateGO();
        source.clip = CardTake;
        source.Play();
    }

    public void PlayCardReceive()
    {
        var source = CreateGO();
        source.clip = CardReceive;
        source.Play();
    }

    public void PlayEndTurn()
    {
        // Passes false, so the end-turn volume is fixed when the sound starts and does not follow
        // later changes.
        PlayCustomSound("ui_sfx_end_turn", false);
    }

    
    public void PlayCardExplosion()
    {
        var source = CreateGO();
        source.clip = Explosion;
        source.Play();
    }
}
