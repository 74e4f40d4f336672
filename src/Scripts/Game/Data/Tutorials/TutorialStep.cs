/*
 * Parses one tutorial step from JSON. It builds message and animation responses through the global
 * Requests registry, collects event strings, and picks which kind of action the step expects. It
 * also reads end-turn and hero-ability flags, and computes how long to wait from the emote text
 * length and whether any animations exist. Perfom does nothing, so the step takes effect only
 * through callers reading CurrentExpectAction, EventsList, EndTurn, HeroAbility and GetTime.
 */
using System.Collections.Generic;
using Assets.Scripts.Emotes;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Log;
using System.Linq;
using HTTP;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class TutorialStep : BaseResponse
    {
        public enum ExpectAction
        {
            Message,
            Animation,
            Event,
            Empty
        }

        private readonly List<IResponse> _messagesList = new List<IResponse>();
        private readonly List<IResponse> _animationsList = new List<IResponse>();
        private List<string> _eventsList;
        /// <summary>
        /// Later sections of Init overwrite this in turn, so Message, then Animation, then Event
        /// win in that order; for example, a step with messages, animations and an empty events
        /// array ends up expecting Animation.
        /// </summary>
        private ExpectAction _currentExpectAction = ExpectAction.Empty;

        private float timeMessage;
        private float timeAnimation;
        private float waitTime;

        private bool _endTurn;
        private bool _heroAbility;

        public List<string> EventsList
        {
            get { return _eventsList; }
        }

        public ExpectAction CurrentExpectAction
        {
            get { return _currentExpectAction; }
        }

        public bool HeroAbility
        {
            get { return _heroAbility; }
        }

        public bool EndTurn
        {
            get { return _endTurn; }
        }

        public override IResponse Init(JSONObject json)
        {
            // Clearing the lists keeps a second Init on the same instance from appending to the
            // previous step's entries.
            _messagesList.Clear();
            _animationsList.Clear();
            _currentExpectAction = ExpectAction.Empty;

            var messages = json[TYPE_KEY_MESSAGES];
            for (var i = 0; i < messages.Count; i++)
            {
                var messageType = string.Empty;
                messages[i].GetField(ref messageType, TYPE_KEY_TYPE, delegate { messageType = null; });
                ScLogger.I(string.Empty + messages[i], ScLogger.ModuleType.GameSocket);
                // Outside the editor, an entry is built only when its type is registered in
                // Requests, and others are silently skipped; in the editor the registry check is
                // bypassed and every entry goes on to the lookup.
                if ((messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType)) ||
                    Application.isEditor)
                {
                    var response = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
                    var messageJSon = messages[i];
                    // The registered prototype for that type creates and initializes the concrete
                    // response from this entry's JSON.
                    var responseMessage = response.Create(messageJSon, false);
                    _messagesList.Add(responseMessage);
                }
            }
            if (_messagesList.Count > 0)
                _currentExpectAction = ExpectAction.Message;

            var animations = json[TYPE_KEY_ANIMATIONS];
            for (var i = 0; i < animations.Count; i++)
            {
                var messageType = string.Empty;
                animations[i].GetField(ref messageType, TYPE_KEY_TYPE, delegate { messageType = null; });
                ScLogger.I(string.Empty + animations[i], ScLogger.ModuleType.GameSocket);
                if ((messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType)) ||
                    Application.isEditor)
                {
                    var response = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
                    var messageJSon = animations[i];
                    var responseMessage = response.Create(messageJSon, false);
                    _animationsList.Add(responseMessage);
                }
            }
            if (_animationsList.Count > 0)
                _currentExpectAction = ExpectAction.Animation;

            var events = json[TYPE_KEY_EVENTS];
            ScLogger.D("event   " + events, ScLogger.ModuleType.GameSocket);
            // A non-null events value yields a list whose entries switch the expectation to Event
            // only if there is at least one; a JSON-null value leaves EventsList null but still
            // forces Event, overriding messages and animations.
            if (!events.IsNull)
            {
                _eventsList = new List<string>();
                for (var i = 0; i < events.Count; i++)
                {
                    // Decoding then re-encoding stores each event in JsonSerializer's own text
                    // form rather than JSONObject's ToString output.
                    _eventsList.Add(JsonSerializer.Encode(JsonSerializer.Decode(events[i].ToString())));
                }
                if (_eventsList.Count > 0)
                    _currentExpectAction = ExpectAction.Event;
            }
            else
            {
                _eventsList = null;
                _currentExpectAction = ExpectAction.Event;
            }

            json.GetField(ref _endTurn, TYPE_KEY_END_TURN, s => _endTurn = false);
            json.GetField(ref _heroAbility, TYPE_KEY_HERO_ABILITY, s => _heroAbility = false);

            json.GetField(ref _type, TYPE_KEY_TYPE, delegate { _type = null; });

            // Both durations start at one second and are raised only by the loops below.
            timeMessage = 1.0f;
            timeAnimation = 1.0f;

            var emotes = UnitySingleton<EmotesController>.Instance.GetEmotesList("Common");
            // Every message must be a TutorialMessage for the cast below to yield a MessageId.
            foreach (IResponse r in _messagesList)
            {
                foreach (Emote emote in emotes)
                {
                    // When several messages match Common emotes, the last match sets the time
                    // rather than the longest; for example, a 60-character message gives 2 + 60 /
                    // 20 = 5 seconds.
                    if ((r as TutorialMessage).MessageId == emote.Id)
                    {
                        timeMessage = 2.0f + emote.FullMessage.Length / 20.0f;
                    }
                }
            }

            // Any number of animations, one or many, gives the same fixed four seconds.
            foreach (IResponse r in _animationsList)
            {
                timeAnimation = 4.0f;
            }

            // The step waits for the longer of the two, e.g. a 5 s message with a 4 s animation
            // waits 5 s.
            waitTime = Mathf.Max(timeMessage, timeAnimation);
            return this;
        }

        public override float GetTime()
        {
            return waitTime;
        }

        public override float GetTimeBefore()
        {
            // Fixed half-second value, independent of the step's content.
            return 0.5f;
        }

        public override IResponse CreateInstance()
        {
            return new TutorialStep();
        }

        public override void Perfom()
        {
            //ignore
        }
    }
}
