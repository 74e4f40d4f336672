namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// One change of the player's state shown as an animation in a rewards popup: the popup's child
    /// that shows it, the animator states that bring it in and out, and the text it displays.
    /// </summary>
    public abstract class UserStateModificationItem
    {
        private const string ENABLED_STATE_SUFFIX = "_Enabled";
        private const string DISABLED_STATE_SUFFIX = "_Disabled";

        private readonly string _visualGameObjectName;

        protected UserStateModificationItem(string visualGameObjectName)
        {
            _visualGameObjectName = visualGameObjectName;
        }

        public string VisualGameObjectName
        {
            get { return _visualGameObjectName; }
        }

        public string EnabledAnimationStateName
        {
            get { return _visualGameObjectName + ENABLED_STATE_SUFFIX; }
        }

        public string DisabledAnimationStateName
        {
            get { return _visualGameObjectName + DISABLED_STATE_SUFFIX; }
        }

        /// <summary>
        /// The text shown with the animation, e.g. "+100" for an amount.
        /// </summary>
        public abstract string ValueText { get; }

        protected static string Amount(int amount)
        {
            return (amount > 0 ? "+" : string.Empty) + amount;
        }
    }
}
