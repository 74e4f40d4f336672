/*
 * Two IProgressSetter implementations. One ignores progress; the other writes it to an Image's
 * fillAmount, so 0.5 fills half the image. A null or destroyed image is skipped.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Engine.Scenes
{
    public class EmptyProgressSetter : IProgressSetter
    {
        public void SetProgress(float progress)
        {

        }
    }

    public class ImageProgressSetter : IProgressSetter
    {
        private Image _image;

        public ImageProgressSetter(Image img)
        {
            _image = img;
        }

        public void SetProgress(float progress)
        {
            if (_image != null)
            {
                _image.fillAmount = progress;
            }
        }
    }
}
