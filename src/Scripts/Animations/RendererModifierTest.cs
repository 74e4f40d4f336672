/*
 * Exposes a colour and a RendererModifier reference in the inspector; its Update does nothing.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Battle;

namespace Assets.Scripts.Animations {
    public class RendererModifierTest : MonoBehaviour 
{
    public Color ColorToModify;
    public RendererModifier ObjectToModify;

    public void Update()
    {
    }
}
}
