namespace Assets.Scripts.Engine.Scenes
{
    /// <summary>
    /// Where the scenes of one screen size live.
    /// </summary>
    public interface IScenesDescription
    {
        string ScenesPath { get; }
    }
}
