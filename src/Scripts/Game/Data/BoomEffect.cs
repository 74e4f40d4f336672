/*
 * Shows an integer value as text on the attached TextMeshPro label.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class BoomEffect : MonoBehaviour 
    {
        public TMPro.TextMeshPro BoomEffText;

        public void InitWithValue(int value)
        {
            BoomEffText.text = value + string.Empty;
        }
    }
}
