/*
 * Empty Unity singleton component whose behavior all comes from UnitySingleton.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game 
{
    public class FindEffectSingleton : UnitySingleton<FindEffectSingleton>
    {
        
    }
}
