/*
 * A singleton holding one public counter, DcCount, with no logic of its own.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Engine
{
    public class FreezeLock : SimpleSingleton<FreezeLock>
    {
        public int DcCount;
    }
}
