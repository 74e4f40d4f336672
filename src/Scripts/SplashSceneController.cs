/*
 * A Unity singleton for the splash scene that holds one settable flag, PatchieSceneLoaded, and has
 * no logic.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Thread;
using Assets.Scripts.UI.Screens;
using Assets.Scripts.UI.Tutorial;
using Assets.Dependencies;

namespace Assets.Scripts
{
    public class SplashSceneController : UnitySingleton<SplashSceneController>
    {
        public bool PatchieSceneLoaded { get; set; }
    }
}
