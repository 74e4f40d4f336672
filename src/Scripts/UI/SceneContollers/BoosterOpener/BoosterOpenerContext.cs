namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    /// <summary>
    /// What the open-booster command needs from the booster opener scene.
    /// </summary>
    public class BoosterOpenerContext
    {
        public BoosterOpenerContext(PackSceneController view)
        {
            View = view;
        }

        public PackSceneController View { get; private set; }
    }
}
