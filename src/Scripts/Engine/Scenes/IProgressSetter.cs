/*
 * Takes a progress value from whoever reports progress to it.
 */
namespace Assets.Scripts.Engine.Scenes
{
    public interface IProgressSetter
    {
        void SetProgress(float progress);
    }
}
