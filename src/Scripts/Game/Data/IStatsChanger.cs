namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// A board object whose health can be changed in place (units and heroes).
    /// </summary>
    public interface IStatsChanger
    {
        int HpStat { get; set; }
    }
}
