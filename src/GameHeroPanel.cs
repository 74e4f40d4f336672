/// <summary>
/// Empty class with no members; it holds no state or behaviour.
/// </summary>
public class GameHeroPanel
{
}
