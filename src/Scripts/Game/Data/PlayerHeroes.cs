/*
 * Parses the hero catalogue into a list of compressed heroes. Each one is built through the
 * "compressedhero" prototype in the global request table. Init also keeps the raw JSON in
 * ResponseJson.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The catalogue of hero descriptions (names, key abilities, gameplay focus). The newest
    /// instance is kept in the static Instance, where Hero looks its description up.
    /// </summary>
    public class PlayerHeroes : BaseResponse
    {
        /// <summary>
        /// Overwritten by every constructor call, including those made through CreateInstance, so
        /// it points at the most recently created instance.
        /// </summary>
        private static PlayerHeroes _instance;
        private readonly List<CompressedHero> _heroes = new List<CompressedHero>();

        public PlayerHeroes()
        {
            _instance = this;
        }

        public static PlayerHeroes Instance
        {
            get { return _instance; }
        }

        public List<CompressedHero> Heroes
        {
            get { return _heroes; }
        }

        public CompressedHero FindHeroById(string uid)
        {
            // Returns the first hero whose Id equals uid, or null when none does.
            return _heroes.Find(h => h.Id == uid);
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            _heroes.Clear();
            JSONObject heroes = json[TYPE_KEY_HEROES];
            if (heroes != null)
            {
                for (int i = 0; i < heroes.Count; i++)
                {
                    // Each entry goes through the registered prototype's Create with false, and
                    // the result is cast to CompressedHero.
                    _heroes.Add((CompressedHero)GlobalManager.Instance.Requests["compressedhero"].Create(heroes[i], false));
                }
            }
            ResponseJson = json;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new PlayerHeroes();
        }

        /// <summary>
        /// Applying this response changes nothing; callers read Heroes or FindHeroById instead.
        /// </summary>
        public override void Perfom()
        {
        }
    }
}
