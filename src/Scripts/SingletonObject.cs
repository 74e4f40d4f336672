/*
 * An empty Unity singleton component with no members of its own.
 */
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts
{
public class SingletonObject : UnitySingleton<SingletonObject>{
}
}
