/*
 * Scene folder for small screens, a fixed path under Assets/Scenes/Include that ends with a slash.
 */
namespace Assets.Scripts.Engine.Scenes
{
    public class SmallScreenScenesDescription : IScenesDescription
    {
        public string ScenesPath
        {
            get
            {
                return "Assets/Scenes/Include/smallscreen/";
            }
        }
    }
}
