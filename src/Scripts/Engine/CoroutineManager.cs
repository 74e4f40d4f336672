/*
 * A singleton component with no members of its own besides an empty constructor.
 */
namespace Assets.Scripts.Engine
{
    public class CoroutineManager : UnitySingleton<CoroutineManager>
    {
        public CoroutineManager()
        { 
        }
    }
}
