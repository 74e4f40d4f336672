/*
 * Supplies the large-screen scene folder, the prefix SceneUtils puts before scene names.
 */
namespace Assets.Scripts.Engine.Scenes
{
    public class LargeScreenScenesDescription : IScenesDescription
    {
        public string ScenesPath
        {
            get
            {
                return "Assets/Scenes/Include/largescreen/";
            }
        }
    }
}
