/*
 * Maps the three starter pack names "captain", "conqueror" and "emperor" to their shirt sprites,
 * localized labels, congratulation texts and item code indices. The sprite lookups are instance
 * methods because the sprites are assigned in the Inspector on this component. The text and index
 * lookups are static and read from Strings.Instance. Every lookup falls back to the captain entry
 * for any other name, null included.
 */
using UnityEngine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Popups
{
    public class StorePopupUtils : MonoBehaviour
    {
        [SerializeField]
        [Header("Starter Packs Shirts")]
        private Sprite _captainShirt;
        [SerializeField]
        private Sprite _conquerorShirt;
        [SerializeField]
        private Sprite _emperorShirt;

        /// <summary>
        /// Larger versions of the three shirts, returned by GetBigSpriteByPackName in the same
        /// order as the small ones.
        /// </summary>
        [SerializeField]
        private Sprite _captainShirtBig;
        [SerializeField]
        private Sprite _conquerorShirtBig;
        [SerializeField]
        private Sprite _emperorShirtBig;

        public Sprite GetSpriteByPackName(string name)
        {
            switch (name)
            {
                case "captain": return _captainShirt;
                case "conqueror": return _conquerorShirt;
                case "emperor": return _emperorShirt;
            }
            // Any name outside the three cases gets the captain shirt, null included.
            return _captainShirt;
        }

        public Sprite GetBigSpriteByPackName(string name)
        {
            switch(name)
            {
                case "captain": return _captainShirtBig;
                case "conqueror": return _conquerorShirtBig;
                case "emperor": return _emperorShirtBig;
            }
            return _captainShirtBig;
        }

        public static string GetLabelByPackName(string name)
        {
            switch (name)
            {
				case "captain": return Strings.Instance.GetString("captain_pack");
				case "conqueror": return Strings.Instance.GetString("conqueror_pack");
				case "emperor": return Strings.Instance.GetString("emperor_pack");
            }
            // An unknown name gets the captain label, so a caller cannot tell a misspelled pack
            // from the captain pack.
            return Strings.Instance.GetString("captain_pack");
        }

        public static string GetCongratulationsDLCLabelByPackName(string name)
        {
            switch (name)
            {
                case "captain": return Strings.Instance.GetString("congratulations_dlc_captain");
                case "conqueror": return Strings.Instance.GetString("congratulations_dlc_conqueror");
                case "emperor": return Strings.Instance.GetString("congratulations_dlc_emperor");
            }
            return Strings.Instance.GetString("congratulations_dlc_captain");
        }

        /// <summary>
        /// The indices follow the order captain 0, conqueror 1, emperor 2, and an unknown name also
        /// gives 0.
        /// </summary>
        public static int GetItemCodeIndexByName(string name)
        {
            switch(name)
            {
                case "captain": return 0;
                case "conqueror": return 1;
                case "emperor": return 2;
            }
            return 0;
        }
    }
}
