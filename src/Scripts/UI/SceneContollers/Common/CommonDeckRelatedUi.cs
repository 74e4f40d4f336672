/*
 * Keeps the deck-related buttons in sync with a deck selector. Init binds the previous and next
 * buttons to the selector and runs Update once, after which Unity runs it every frame. Each pass
 * hides the button group while a deck is being selected, sets delete, edit, copy and share button
 * availability, and updates the play button for the selected deck.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.ModeSelection;

namespace Assets.Scripts.UI.SceneContollers.Common
{
	public class CommonDeckRelatedUi : NoSingleton<CommonDeckRelatedUi>
	{
        public Button NextDeckButton;
        public Button PrevDeckButton;
		public GameObject ButtonGroup;
		public Button PlayButton2;
		
		private IDeckSelector _deckSelector;

		private ISelectedDeckRelatedUi _selectedDeckRelatedUi;

		/// <summary>
		/// Cached children named "Tips" found under the button group, filled lazily by Update.
		/// </summary>
		private List<GameObject> _tipsList = new List<GameObject>();

		public ISelectedDeckRelatedUi SelectedDeckRelatedUi
		{
			get { return _selectedDeckRelatedUi; }
		}

        public void Init(IUserActionsBinder actionsBinder, ISelectedDeckRelatedUi selectedDeckRelatedUi,
		    IDeckSelector deckSelector)
		{
			_deckSelector = deckSelector;
			_selectedDeckRelatedUi = selectedDeckRelatedUi;
				
            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(PrevDeckButton), _deckSelector.PrevDeck);
            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(NextDeckButton), _deckSelector.NextDeck);
			
			// Applies button state immediately instead of waiting for the next frame.
			this.Update();
		}

        private void Update()
        {
            if (ButtonGroup != null)
            {
				if (_deckSelector.IsDeckSelectingInProgress)
				{
                    if (ButtonGroup.activeInHierarchy) 
					{
						// The search repeats on each frame until two tips are cached.
						// GetComponentsInChildren skips inactive children by default, so tips that
						// are already hidden are not found again.
						if (_tipsList.Count < 2) 
						{
							var canvasRenderers = ButtonGroup.transform.GetComponentsInChildren<CanvasRenderer>();
							if (canvasRenderers.Any(t => t.name == "Tips")) 
							{
								foreach (var item in canvasRenderers.Where(t => t.name == "Tips")) 
								{
									if (!_tipsList.Contains(item.gameObject))
										_tipsList.Add(item.gameObject);
								}
							}
						}
						foreach (var item in _tipsList)
							item.gameObject.SetActive(false);
					}
					ButtonGroup.gameObject.SetActive(false);
				}
				else 
				{
					ButtonGroup.gameObject.SetActive(true);
				}
            }

            if (SelectedDeckRelatedUi.DeleteDeckButton != null)
            {
                var availableCollections = (AvailableDecks)GlobalManager.Instance.Requests["out.availablecollections"];
                // Deletion needs more than one unlocked deck, so with exactly one the button stays
                // disabled and the last deck cannot be removed.
                SelectedDeckRelatedUi.DeleteDeckButton.interactable = availableCollections.UnlockedDecks.Count() > 1 &&
                                                       !GameConfig.Instance.BlockDeleteButton;
            }

            if (SelectedDeckRelatedUi.EditDeckButton != null)
            {
                SelectedDeckRelatedUi.EditDeckButton.interactable = !GameConfig.Instance.BlockEditButton;
            }
            
			// Copy and share are switched off on every pass regardless of the deck.
			if (SelectedDeckRelatedUi.CopyDeckButton != null)
			{
				SelectedDeckRelatedUi.CopyDeckButton.interactable = false;
			}
			if (SelectedDeckRelatedUi.ShareDeckButton != null)
			{
				SelectedDeckRelatedUi.ShareDeckButton.interactable = false;
			}

            
            if (PlayButton2 != null)
            {
                // Assumes the PlayButton2 object carries a UiPlayButton component.
                PlayButton2.GetComponent<UiPlayButton>().UpdateState(_deckSelector.SelectedDeck);
            }
        }
	}
}
