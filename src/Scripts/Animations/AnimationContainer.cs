/*
 * Plays queued tweens one after another for each pair of object key and animation key.
 * PlayAnimation files a tween under a key pair, creating the nested dictionaries on demand and
 * replacing a missing or finished sequence with a fresh one. Each Update call drops every
 * sequence's finished head tween and plays the next. CancelAnimations kills all queued tweens of
 * one sequence.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Holoville.HOTween;

namespace Assets.Scripts.Animations {
public class AnimationContainer : NoSingleton<AnimationContainer>
{
	private class AnimSequence
	{
		public AnimSequence()
		{
		}
		
		LinkedList<Tweener> _list = new LinkedList<Tweener>();

		public void Clear()
		{
			foreach( var item in _list )
			{
				item.Kill();
			}
			
			_list.Clear();
		}

		public bool isEmpty
		{
			get
			{
				return _list.Count == 0;
			}
		}
		
		public void Update()
		{
			// Removes at most one finished tween per call; with [A, B] and A complete, A is
			// dropped and B is played in the same call.
			if (_list.Count > 0 && _list.First.Value.isComplete )
				_list.RemoveFirst();
			
			if (_list.Count > 0)
				_list.First.Value.Play();
		}

		public bool isComplete
		{
			get
			{
				return _list.Count == 0;
			}
		}
		
		public void Append( Tweener tw )
		{
			_list.AddLast( tw );
			// Paused on append so that only the head tween, started by Update, runs at a time.
			tw.Pause();	
		}
	}
	
	private Dictionary< string , Dictionary< string , AnimSequence > > _sequences = new Dictionary<string, Dictionary<string, AnimSequence>>();
	
	public	void			PlayAnimation( string key, string animKey, Tweener tw )
	{
		if ( !_sequences.ContainsKey( key ) )
		{
			_sequences[ key ] = new Dictionary<string, AnimSequence>();
		}
			
		if ( !_sequences[key].ContainsKey( animKey ) || _sequences[key][animKey].isComplete )
			_sequences[key][animKey] = new AnimSequence();
			
		if ( !_sequences[key][animKey].isEmpty )
			_sequences[key][animKey].Append( tw );
	}
	
	public	void			CancelAnimations( string key, string animKey )
	{
		if ( !_sequences.ContainsKey( key ) )
		{
			_sequences[ key ] = new Dictionary<string, AnimSequence>();
		}
			
		if ( !_sequences[key].ContainsKey( animKey ) || _sequences[key][animKey].isComplete )
			_sequences[key][animKey] = new AnimSequence();
			
		_sequences[key][animKey].Clear();
	}
	
	public				void		Update()
	{
		foreach( KeyValuePair< string , Dictionary< string , AnimSequence > > animation in _sequences  )
		{
			foreach( KeyValuePair< string , AnimSequence > anim_key_value in animation.Value  )
			{				
				anim_key_value.Value.Update();
			}
		}
	}
}
}
