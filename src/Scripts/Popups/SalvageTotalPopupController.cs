/*
 * Builds the raid summary popup: on every enable it copies the raid map's statistics into four
 * total texts and fills a horizontal scroll with one canvas per card or module. Each canvas is
 * placed under the CanvasHorizontalScrollController's content, scaled up, and given a click
 * trigger that scrolls to it. Update shows each canvas's count badge only while its horizontal
 * scale is large enough. The list holds RandomCardsCount random cards when that field is positive,
 * and the statistics' card rewards otherwise.
 */
namespace Assets.Scripts.Popups
{
    using System.Collections.Generic;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Game.TutorialDetails;
    using Assets.Scripts.MenuControllers.PlayMenu;
    using Assets.Scripts.Raid;
    
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class SalvageTotalPopupController : MonoBehaviour
    {
        /// <summary>
        /// Any positive value replaces the reward cards with that many random cards of count 1;
        /// zero or below lists the actual rewards.
        /// </summary>
        public int RandomCardsCount = 10;

        public Text ScrapText;

        public Text FleetsText;

        public Text CardsText;

        public Text CreditsText;

        public Animator Animator;

        private bool _canSkip;

        private RewardCollection _rewards;

        public void Start()
        {
        }

        void OnEnable()
        {
            this.InitRewards();
            this.InitCards();

            // LoadCards is called only when the statistics contain card rewards, whichever source
            // filled the list.
            if (_rewards != null && _rewards.CardRewards.Count > 0)
            {
                this.GetComponent<CanvasHorizontalScrollController>().LoadCards();
            }
            
        }

        /// <summary>
        /// Texts are written only when statistics exist and hold a reward, each with a leading
        /// space, e.g. 1200 credits shows as " 1200"; otherwise they keep their existing content.
        /// </summary>
        private void InitRewards()
        {
            this._rewards = SimpleSingleton<RaidManager>.Instance.Map.Statistics;
            if (this._rewards != null && this._rewards.AnyRewards())
            {
                FleetsText.text = " " + this._rewards.GetFleetsReward();
                CreditsText.text = " " + this._rewards.GetCreditsReward();
                ScrapText.text = " " + this._rewards.GetScrapReward();
                CardsText.text = " " + this._rewards.GetCardsCount();
            }
            
        }

        /// <summary>
        /// Nothing clears the content first, so each enable appends its cards to any already
        /// present.
        /// </summary>
        private void InitCards()
        {
            if (this.RandomCardsCount > 0)
            {
                for (int i = 0; i < this.RandomCardsCount; i++)
                {
                    this.AddCard(AvailableCards.Instance.GetRandomCard().StringId, 1);
                }
            }
            else if (this._rewards != null)
            {
                foreach (var keyValuePair in this._rewards.CardRewards)
                {
                    this.AddCard(keyValuePair.Key, keyValuePair.Value);
                }
            }  
        }

        /// <summary>
        /// The id is looked up both as a card and as a hero skill; a card match wins, and an id
        /// matching neither adds nothing.
        /// </summary>
        private void AddCard(string cardId, int count)
        {
            CompressedCard card = AvailableCards.Instance.FindCardById(cardId);
            HeroSkill module = AvailableHeroSkills.Instance.FindSkillById(cardId);
            GameObject cardGO = null; 
            if (card != null)
            {
                cardGO = Instantiate(Resources.Load("CardsAndUnits/CardCanvasPrefab")) as GameObject;
                GameCardCanvas cardCanvas = cardGO.GetComponent<GameCardCanvas>();
                cardCanvas.CountNode.SetActive(true);
                cardCanvas.CardsCounText.text = "X" + count;
                cardCanvas.UpdateGameCard(card);
                
            }
            else if (module != null)
            {
                cardGO = Instantiate(Resources.Load("ModuleCanvasPrefab")) as GameObject;
                CanvasModuleInfo moduleCanvas = cardGO.GetComponent<CanvasModuleInfo>();
                moduleCanvas.CountNode.SetActive(true);
                moduleCanvas.CardsCounText.text = "X" + count;
                moduleCanvas.UpdateModuleInfo(module);
            }

            if (cardGO != null)
            {
                // The canvas is placed under the scroll content, raised 250 units and scaled to
                // 1.6, so a new canvas starts above the badge threshold used in Update.
                cardGO.transform.parent = this.GetComponent<CanvasHorizontalScrollController>().CardsContent.transform;
                cardGO.gameObject.SetActive(true);
                cardGO.transform.localPosition += new Vector3(0, 250f, 0);
                cardGO.transform.localScale = new Vector3(1.6f, 1.6f, 1);

                var trigger = cardGO.AddComponent<EventTrigger>();
                EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
                triggerEvent.AddListener((eventData) => { 
                                                            this.GetComponent<CanvasHorizontalScrollController>().RunToItem(cardGO); 
                });

                EventTrigger.Entry entry = new EventTrigger.Entry
                {
                    callback = triggerEvent,
                    eventID = EventTriggerType.PointerClick
                };

                // Assigning a new list leaves the click-to-scroll entry as the trigger's only one.
                trigger.triggers = new List<EventTrigger.Entry>
                {
                    entry
                };
            }           
            
        }

        /// <summary>
        /// Runs every frame over all content children; a badge shows when the child's x scale
        /// exceeds 0.6874, so it is hidden at 0.5 and shown at 1.0. A child may carry either canvas
        /// type, and both are checked.
        /// </summary>
        private void Update()
        {
            Transform cardsContent = this.GetComponent<CanvasHorizontalScrollController>().CardsContent.transform;
            for (int i = 0; i < cardsContent.childCount; i++)
            {
                var card = cardsContent.GetChild(i).GetComponent<GameCardCanvas>();
                if (card != null)
                {
                    card.CountNode.SetActive(cardsContent.GetChild(i).GetComponent<RectTransform>().localScale.x > 0.6874f);
                }

                var module = cardsContent.GetChild(i).GetComponent<CanvasModuleInfo>();
                if (module != null)
                {
                    module.CountNode.SetActive(cardsContent.GetChild(i).GetComponent<RectTransform>().localScale.x > 0.6874f);
                }          
            }
        }

        public void Close()
        {
            DestroyImmediate(this.gameObject);            
        }
    }
}
