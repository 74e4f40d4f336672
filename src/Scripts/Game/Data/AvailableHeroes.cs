/*
 * Holds the hero list built by the request registered under TYPE_KEY_HEROES and offers lookups by
 * id or by faction. It also has bulk operations that raise every hero's level or unlock every
 * hero's faction through AvailableFactions. Perfom asks the main menu manager to load the default
 * decks.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class AvailableHeroes : BaseResponse
    {
        private HeroesList _heroesList;
        private bool _isLoaded;


        public AvailableHeroes()
        {
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public List<Hero> HeroesList
        {
            // Reads a field of the list object, so it is only usable after Init.
            get { return _heroesList._heroesList; }
        }

        public override IResponse Init(JSONObject json)
        {
            JSONObject jsonHeroes = json[TYPE_KEY_HEROES];
            _heroesList = (HeroesList) GlobalManager.Instance.Requests[TYPE_KEY_HEROES].Create(jsonHeroes, false);
            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            // Set only after parsing has finished, whereas AvailableCards sets its flag first.
            _isLoaded = true;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableHeroes();
        }

        public override void Perfom()
        {
            UnitySingleton<MainMenuManager>.Instance.LoadDefaultDecks();
        }

        public Hero FindById(string uid)
        {
            foreach (Hero h in HeroesList)
            {
                if (h.UniqueId == uid)
                {
                    return h;
                }
            }

            return null;
        }

        public Hero FindByFaction(string faction)
        {
            foreach (Hero h in HeroesList)
            {
                // The comparison ignores case, and a null faction never matches, so the method
                // returns null.
                if (faction != null && h.Faction.ToLower() == faction.ToLower())
                {
                    return h;
                }
            }

            return null;
        }

        public void SetAllHeroesLevel(int level)
        {
            foreach (Hero h in _heroesList._heroesList)
            {
                // Only raises levels. For example, with a target of 5 a level 3 hero becomes 5
                // while a level 7 hero stays at 7.
                h.LevelWithExp = Mathf.Max(h.Level, level);
            }
        }

        public void UnlockAllHeroes()
        {
            foreach (Hero h in _heroesList._heroesList)
            {
                SimpleSingleton<AvailableFactions>.Instance.UnlockFaction(h.Faction);
            }
        }
    }
}
