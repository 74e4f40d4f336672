/*
 * Parses the server's reply to unlocking a DLC starter pack and applies it. Init walks a nested
 * result array, with one entry per reward kind, and fills counters, a shirt list and id-to-count
 * maps. Perfom handles error codes first. On success it queues the StartPack popup through
 * ShowGraphicsRewards, closes any open store popup, reloads the shop and reports the purchase to
 * analytics. The rewards are granted to the cached user state inside the popup callback. The same
 * callback records modification items for display and marks the DLC bought once the popup's own
 * callback fires.
 */
namespace Assets.Scripts.Game.Data
   {
       using System.Collections.Generic;
       using Assets.Scripts.Analytics;
       using Assets.Scripts.AssetManagement;
       using Assets.Scripts.Engine;
       using Assets.Scripts.Game.Interfaces;
       using Assets.Scripts.Game.UserStateModification;
       using Assets.Scripts.Log;
       using Assets.Scripts.Platforms.DLC;
       using Assets.Scripts.Popups;
       using UnityEngine;

       public class UnlockDLCResponse : BaseResponse
       {
           /// <summary>
           /// 0 means success. A value of 1 makes Perfom still mark the DLC as bought. Other
           /// nonzero values are only logged.
           /// </summary>
           private int _rc;
           private List<string> _shirts = new List<string>();
           private string _dlcId;
           private string _dlcName;
           /// <summary>
           /// Scalar rewards are overwritten per matching entry, so if a kind appears twice in the
           /// results, the last one wins.
           /// </summary>
           private int _boosters;
           private int _scrap;
           /// <summary>
           /// Maps an id to a count. Dictionary.Add throws if the same id appears twice across the
           /// entries of one kind.
           /// </summary>
           private Dictionary<string, int> _modules = new Dictionary<string, int>();
           private Dictionary<string, int> _cards = new Dictionary<string, int>();
           private int _heroesLevel;
           private int _raidTickets;

           private JSONObject _json;

           public override IResponse Init(JSONObject json)
           {
               _json = json;
               json.GetField(ref _rc, "rc", s => _rc = 0);
               json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
               // The DLC id is read from the top level, not from under result. A missing id
               // becomes an empty string rather than null.
               json.GetField(ref _dlcId, DLC_STARTER_PACK_ID, s => _dlcId = string.Empty);

               // Rewards are nested two levels deep. json's result holds the DLC name and an inner
               // result array that lists reward entries. If either level is missing, or the inner
               // one is not an array, every reward field keeps its default.
               JSONObject result = json[TYPE_KEY_RESULT];
               if (result != null)
               {
                   result.GetField(ref _dlcName, DLC_STARTER_PACK_NAME_KEY, s => _dlcName = string.Empty);

                   JSONObject results = result[TYPE_KEY_RESULT];
                   if (results != null && results.IsArray)
                   {
                       for (int i = 0; i < results.Count; ++i)
                       {
                           string itemType = string.Empty;
                           // itemType selects which branch reads this entry. Entries whose type
                           // matches no branch are ignored.
                           results[i].GetField(ref itemType, DLC_ITEM_KEY, s => itemType = string.Empty);

                           if (itemType == "boosters")
                           {
                               results[i].GetField(ref _boosters, TYPE_KEY_QUANTITY, s => _boosters = 0);
                           }
                           else if (itemType == DLC_REWARDS_SHIRT_KEY)
                           {
                               // The shirt name is read from the additional-info object. Empty or
                               // missing names are skipped. Each shirt entry adds one name, so
                               // repeated entries add duplicates.
                               JSONObject itemInfo = results[i][DLC_REWARDS_ADDITIONAL_INFO_KEY];
                               if (itemInfo != null)
                               {
                                   string shirtName = string.Empty;
                                   itemInfo.GetField(ref shirtName, DLC_REWARDS_SHIRT_NAME_KEY, s => shirtName = string.Empty);
                                   if (!string.IsNullOrEmpty(shirtName))
                                   {
                                       _shirts.Add(shirtName);
                                   }
                               }
                           }
                           else if (itemType == DLC_REWARDS_SCRAP_KEY)
                           {
                               results[i].GetField(ref _scrap, TYPE_KEY_QUANTITY, s => _scrap = 0);
                           }
                           else if (itemType == DLC_REWARDS_UNLOCK_HEROES_KEY)
                           {
                               JSONObject itemInfo = results[i][DLC_REWARDS_ADDITIONAL_INFO_KEY];
                               if (itemInfo != null)
                               {
                                   // Only the level to open heroes at is kept. A value of 0 later
                                   // means no hero unlock.
                                   itemInfo.GetField(ref _heroesLevel, DLC_REWARDS_UNLOCK_HEROES_OPEN_LEVEL_KEY, s => _heroesLevel = 0);
                               }
                           }
                           else if (itemType == "module")
                           {
                               JSONObject itemInfo = results[i][DLC_REWARDS_ADDITIONAL_INFO_KEY];
                               if (itemInfo != null)
                               {
                                   // The ids array holds objects that map an id to a count. For
                                   // example, [{a:2},{b:1,c:0}] yields a→2 and b→1, while c is
                                   // dropped because only counts above 0 are kept. Counts are
                                   // truncated to int.
                                   JSONObject cardUniqueStringIds = itemInfo[DLC_REWARDS_UNIQUE_STRING_IDS_KEY];
                                   if (cardUniqueStringIds != null && cardUniqueStringIds.IsArray)
                                   {
                                       foreach (var card in cardUniqueStringIds.list)
                                       {
                                           foreach (var idKey in card.keys)
                                           {
                                               JSONObject countObj = card[idKey];
                                               if (countObj.n > 0)
                                               {
                                                   _modules.Add(idKey, (int)countObj.n);
                                               }
                                           }
                                       }
                                   }
                               }
                           }
                           else if (itemType == "card")
                           {
                               JSONObject itemInfo = results[i][DLC_REWARDS_ADDITIONAL_INFO_KEY];
                               if (itemInfo != null)
                               {
                                   // Uses the same id-to-count parsing as modules, but fills
                                   // _cards.
                                   JSONObject cardUniqueStringIds = itemInfo[DLC_REWARDS_UNIQUE_STRING_IDS_KEY];
                                   if (cardUniqueStringIds != null && cardUniqueStringIds.IsArray)
                                   {
                                       foreach (var card in cardUniqueStringIds.list)
                                       {
                                           foreach (var idKey in card.keys)
                                           {
                                               JSONObject countObj = card[idKey];
                                               if (countObj.n > 0)
                                               {
                                                   _cards.Add(idKey, (int)countObj.n);
                                               }
                                           }
                                       }
                                   }
                               }
                           }
                           else if (itemType == TYPE_KEY_RAID_TIKETS_COUNT)
                           {
                               // A positive ticket quantity later also unlocks raid mode.
                               results[i].GetField(ref _raidTickets, TYPE_KEY_QUANTITY, s => _raidTickets = 0);
                           }
                       }
                   }
               }

               return this;
           }

           public override IResponse CreateInstance()
           {
               return new UnlockDLCResponse();
           }

           public override void Perfom()
           {
               // Any nonzero rc returns early, with no rewards, popup, shop reload or analytics.
               if (_rc != 0)
               {
                   ScLogger.D("DLC: unlockDLCResponse error: " + _rc);
                   if (_rc == 1)
                   {
                       // For rc 1, DLCController is still told the DLC is bought, but no rewards
                       // are granted here.
                       UnitySingleton<DLCController>.Instance.Bought(_dlcId);
                   }

                   return;
               }

               ScLogger.D("DLC: unlockDLCResponse complete.");
               var storeResponse = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
               // Finds the store's StartPackProduct with the same DLC id. The as-cast yields null
               // if the match is not a StartPackProduct. The product is used only for its Name in
               // the analytics call below.
               StartPackProduct product = storeResponse.GetItemWithCondition(pr => { var prod = pr as StartPackProduct; if (prod == null) return false; return prod.DLCId == _dlcId; }) as StartPackProduct;

               // Rewards are granted inside the popup callback that this call queues, not
               // synchronously here.
               ShowGraphicsRewards(true);

               if (NoSingleton<BaseStorePopup>.HasInstance())
               {
                   NoSingleton<BaseStorePopup>.Instance.Close();
               }

               // The shop is reloaded after the store popup is closed.
               UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.LoadShop();

               ConcreteAnalyticsEvents.MobileDLCBought(product.Name);
           }

           /// <summary>
           /// Queues the StartPack popup. Its first lambda receives the popup. If withRewards is
           /// true, it adds the parsed rewards to the cached user state, heroes and cards. It then
           /// always updates the DLC state and records the modification items. The second lambda
           /// allows showing only in the home or mode selection scene. Perfom calls this method
           /// with true.
           /// </summary>
           public void ShowGraphicsRewards(bool withRewards)
           {
               // Both catalogs are fetched now, outside the callback, and the lambda captures
               // them.
               AvailableCards allCards = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
               AvailableHeroSkills allModules = (AvailableHeroSkills)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"];

               SimpleSingleton<PopupController>.Instance.AddPopupToQueue("StartPack", false, (popUpGameObject) =>
               {
                   if (withRewards)
                   {
                       UserState userState = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                       // Scrap is added to the current budget. For example, 100 held plus 50
                       // parsed gives 150.
                       userState.SetMoneyBudget("scrap", userState.GetMoneyBudget("scrap") + _scrap);
                       userState.BoostersCount += _boosters;
                       // Raid mode is unlocked only when tickets were granted. The ticket count is
                       // added either way, which adds 0 when no tickets were parsed.
                       if (_raidTickets > 0)
                       {
                           SimpleSingleton<AvailableModes>.Instance.UnlockModes(new List<string> { "raid" });
                       }
                       userState.RaidKeysCount += _raidTickets;

                       foreach (var shirt in _shirts)
                       {
                           AvailableShirts.Instance.AddAvailableShirt(shirt);
                       }

                       AvailableHeroes availableHeroes = (AvailableHeroes)SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"];
                       if (_heroesLevel > 0)
                       {
                           // A positive level unlocks every hero and then sets all of them to that
                           // level.
                           availableHeroes.UnlockAllHeroes();
                           availableHeroes.SetAllHeroesLevel(_heroesLevel);
                       }

                       foreach (var cardObj in _cards)
                       {
                           // Each id is added one copy at a time, Value times. For example, {a:3}
                           // calls AddOneCard("a") three times.
                           for (int i = 0; i < cardObj.Value; ++i)
                           {
                               allCards.AddOneCard(cardObj.Key);
                           }
                       }

                       foreach (var cardObj in _modules)
                       {
                           // Module ids go through the same AddOneCard on allCards, not through
                           // allModules.
                           for (int i = 0; i < cardObj.Value; ++i)
                           {
                               allCards.AddOneCard(cardObj.Key);
                           }
                       }
                   }

                   // The in-progress flag is set to true whenever the callback runs, whatever the
                   // value of withRewards.
                   UnitySingleton<DLCController>.Instance.UpdateProductInProgressState(_dlcId, true);

                   // Takes the most recently created popup object and expects a
                   // StartPackBoughtPopup component on it. The callback given to Init is what
                   // finally marks the DLC as bought.
                   GameObject go = SimpleSingleton<PopupController>.Instance.GetLast();
                   StartPackBoughtPopup spb = go.GetComponent<StartPackBoughtPopup>();
                   spb.Init(() =>
                   {
                       UnitySingleton<DLCController>.Instance.Bought(_dlcId);
                   });

                   // Display items are queued in this order: DLC name, boosters, cards, modules,
                   // shirts, scrap, heroes level and raid pass. The DLC name item is always added,
                   // while zero amounts skip their item.
                   UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new DLCRewardsModificationItem(_dlcName));
                   if (_boosters > 0)
                   {
                       UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new BoostersModificationItem(_boosters));
                   }
                   foreach (var cardObj in _cards)
                   {
                       // Items are added only for ids found in the card catalog. Unknown ids are
                       // skipped without notice. Modules below are looked up in the skills catalog
                       // instead.
                       CompressedCard card = allCards.FindCardById(cardObj.Key);
                       if (card != null)
                       {
                           UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(card, cardObj.Value));
                       }
                   }
                   foreach (var cardObj in _modules)
                   {
                       var card = allModules.FindSkillById(cardObj.Key);
                       if (card != null)
                       {
                           UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewCardModificationItem(card, cardObj.Value));
                       }
                   }
                   foreach (var shirtName in _shirts)
                   {
                       // The second argument is true when the shirt name differs from the DLC
                       // name.
                       UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new NewShirtModificationItem(shirtName, shirtName != _dlcName));
                   }
                   if (_scrap > 0)
                   {
                       UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new ScrapModificationItem(_scrap));
                   }
                   if (_heroesLevel > 0)
                   {
                       UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new CommandersLevelUpModificationItem(_heroesLevel));
                   }
                   if (_raidTickets > 0)
                   {
                       UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(new RaidPassModificationItem(_raidTickets));
                   }
               }, () =>
               {
                   // Same scene gate as the rate-us popup: the popup may show only in HomeScene or
                   // ModeSelectionScene.
                   return (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene" ||
                        SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "ModeSelectionScene");
               });
           }
       }
   }
