namespace Assets.Scripts.Game.Interfaces
{
    /// <summary>
    /// Something the game queue waits for (an animation, a popup) before it performs the next
    /// message; it is dropped from the queue once it reports free.
    /// </summary>
    public interface IQueryObject
    {
        bool IsFree();
    }
}
