namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// A message shown on its own, e.g. the title before a list of rewards.
    /// </summary>
    public class TextModificationItem : UserStateModificationItem
    {
        public TextModificationItem(string text)
            : base("Text")
        {
            Text = text;
        }

        public string Text { get; private set; }

        public override string ValueText
        {
            get { return Text; }
        }
    }
}
