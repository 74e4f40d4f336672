/*
 * Mirrors Src's own active flag onto Dest every frame, ignoring the state of Src's parents.
 */
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Common
{
    public class CopyActiveState : MonoBehaviour
    {
        public GameObject Src;
        public GameObject Dest;
        public void Update()
        {
            Dest.gameObject.SetActive(Src.gameObject.activeSelf);
        }
    }
}
