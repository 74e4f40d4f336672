/*
 * Holds an Inspector-assigned array of UI Images for other scripts to reach.
 */
namespace Assets.Scripts.Engine
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ImagesList : MonoBehaviour
    {
        public Image[] Images;
    }
}
