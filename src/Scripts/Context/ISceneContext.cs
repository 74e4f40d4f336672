using UnityEngine;

namespace Assets.Scripts.Context
{
    /// <summary>
    /// What a scene offers to code outside it: the cameras that draw it.
    /// </summary>
    public interface ISceneContext
    {
        Camera[] Cameras { get; }
    }
}
