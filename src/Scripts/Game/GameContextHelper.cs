/*
 * Shows context help messages to the player, routing each by ContextHelpType either to the hero
 * emote visualizer or to the overlay message displayer, and counts them for TotalMessagesCount.
 * Messages in one list are dropped on the opponent's turn, and messages in another are shown but
 * not counted.
 */
using Assets.Scripts.Emotes;
using Assets.Scripts.Events;
using Assets.Scripts.AssetManagement;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game
{
    using System.Security.Principal;

    using Assets.Scripts.Engine;

    public class GameContextHelper : IContextHelper
    {
        private string _heroName;
        private VisualEmotesController _emotesVisualizer;
        private IOverlayMessageDisplayer _overlayMessageReceiver;

        private int _totalMessagesCount = 0;

        /// <summary>
        /// Message types that are displayed but never added to TotalMessagesCount.
        /// </summary>
        private List<ContextHelpMessageType> _dontIncludeToAnalytics = new List<ContextHelpMessageType>
        {
            ContextHelpMessageType.NoCardsLeft,
            ContextHelpMessageType.OneCardLeft,
            ContextHelpMessageType.EndTurn,
            ContextHelpMessageType.CypherPlayed,
        };

        /// <summary>
        /// Message types dropped entirely, neither shown nor counted, while it is not the local
        /// player's turn.
        /// </summary>
        private List<ContextHelpMessageType> _dontShowOnEnemyTurn = new List<ContextHelpMessageType>
        {
            ContextHelpMessageType.NotEnoughSupply,
            ContextHelpMessageType.NotEnoughEnergy,
            ContextHelpMessageType.InvalidTarget,
            ContextHelpMessageType.DestroyScreenAtFirst,
            ContextHelpMessageType.UnitAlreadyAttacked,
            ContextHelpMessageType.UnitCantAttack,
            ContextHelpMessageType.UnitCantAttackThisTurn,
            ContextHelpMessageType.CommanderCantAttack,
            ContextHelpMessageType.CommanderAlreadyAttacked,
            ContextHelpMessageType.UnitsLimitReached,
            ContextHelpMessageType.NoSuitableTargets,
            ContextHelpMessageType.InaccesibleTarget,
        };

        /// <summary>
        /// Neither argument is checked; the emote visualizer is used directly for hero phrases,
        /// while the overlay displayer may be null.
        /// </summary>
        public GameContextHelper(VisualEmotesController emotesVisualizer, IOverlayMessageDisplayer overlayMessageReceiver)
        {
            _emotesVisualizer = emotesVisualizer;
            _overlayMessageReceiver = overlayMessageReceiver;
        }

        public bool IsNull { get { return false; } }

        public int TotalMessagesCount { get { return _totalMessagesCount; } }

        public void SetHero(string heroName)
        {
            // Stored lowercased; a null name becomes an empty string.
            _heroName = heroName == null ? string.Empty : heroName.ToLower();
        }

        public void ShowContextHelp(ContextHelpType type, ContextHelpMessageType messageType, CustomObject additionalData)
        {
            // The turn check runs only when a GameManager exists; without one every message passes
            // through.
            if (NoSingleton<GameManager>.HasInstance())
            {
                if (NoSingleton<GameManager>.Instance.CurrentPlayerIndex != NoSingleton<GameManager>.Instance.PlayerIndex &&
                    _dontShowOnEnemyTurn.Contains(messageType))
                {
                    return;
                }
            }

            // The text id comes from the enum name, e.g. NotEnoughEnergy gives
            // "context_help_notenoughenergy".
            string messageTextId = "context_help_" + messageType.ToString().ToLower();
            Emote emote = Emote.CreateTextEmote(messageTextId);

            Debug.LogError(messageTextId);

            switch(type)
            {
                case ContextHelpType.HeroPhrase:

                    // The count rises even when the emote visualizer has interaction disabled and
                    // shows nothing.
                    if (!_dontIncludeToAnalytics.Contains(messageType))
                        _totalMessagesCount += 1;

                    if (_emotesVisualizer.InteractionEnabled)
                        _emotesVisualizer.ShowEmote(emote);
                        
                    break;
                case ContextHelpType.SimplePhrase:
                case ContextHelpType.AssistantPhrase:
                    if (!_dontIncludeToAnalytics.Contains(messageType))
                        _totalMessagesCount += 1;

                    // Counted even without an overlay displayer, in which case nothing is shown.
                    if (_overlayMessageReceiver != null) 
                        _overlayMessageReceiver.DisplayMessage(emote);

                    break;
                // Visual effects are neither shown nor counted, and any type not listed here also
                // falls through with no effect.
                case ContextHelpType.VisualEffect:
                    
                    break;
            }
        }
    }
}
