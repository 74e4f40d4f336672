/*
 * Holds the attack and health labels of a deploy display. On Awake, each label is moved under a
 * wrapper named "ap" or "hp" that carries a SetStatSize component, unless it already sits under
 * one. UpdateText then writes both strings.
 */
using Assets.Scripts.UI.SceneContollers.Game;
using UnityEngine;
using TMPro;

namespace Assets.Scripts.Game.Effects
{
    public class DeployStatsSetter : MonoBehaviour
    {
        public TextMeshPro TextAttack;
        public TextMeshPro TextHealth;

        void Awake()
        {
            // The name check keeps this from nesting: if the label's parent is already named "ap",
            // no second wrapper is added.
            if (TextAttack.transform.parent.name != "ap")
            {
                GameObject apObject = new GameObject("ap");
                // The wrapper sits at zero offset and unit scale under the old parent, and
                // assigning transform.parent keeps the label's world position, so the label stays
                // in the same place on screen.
                apObject.transform.SetParent(TextAttack.transform.parent, false);
                apObject.transform.localPosition = new Vector3(0, 0, 0);
                apObject.transform.localScale = new Vector3(1, 1, 1);
                TextAttack.transform.parent = apObject.transform;
                // SetStatSize goes on the wrapper, not on the text object itself.
                apObject.gameObject.AddComponent<SetStatSize>();
            }

            if (TextHealth.transform.parent.name != "hp")
            {
                GameObject hpObject = new GameObject("hp");
                hpObject.transform.SetParent(TextHealth.transform.parent, false);
                hpObject.transform.localPosition = new Vector3(0, 0, 0);
                hpObject.transform.localScale = new Vector3(1, 1, 1);
                TextHealth.transform.parent = hpObject.transform;
                hpObject.gameObject.AddComponent<SetStatSize>();
            }

        }

        public void UpdateText(string attack, string health)
        {
            TextAttack.text = attack;
            TextHealth.text = health;
        }
    }
}
