using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// A card back (shirt) gained. IsAdditional tells a shirt other than the starter pack's own one.
    /// </summary>
    public class NewShirtModificationItem : UserStateModificationItem
    {
        public NewShirtModificationItem(string shirtName, bool isAdditional)
            : base("NewShirt")
        {
            ShirtName = shirtName;
            IsAdditional = isAdditional;
        }

        public string ShirtName { get; private set; }

        public bool IsAdditional { get; private set; }

        public override string ValueText
        {
            get { return SimpleSingleton<Strings>.Instance.GetString("unique_shirt_" + ShirtName); }
        }
    }
}
