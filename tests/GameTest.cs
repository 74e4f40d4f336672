/*
 * Clears the game's static singletons before and after each test. ResetGameStatics closes
 * SimpleSingleton, UnitySingleton and NoSingleton over every non-generic class in their assembly.
 * It sets each non-public static field of that class's own type to null, then nulls GlobalRoot's
 * _instance.
 */
using System.Reflection;
using Assets.Scripts.Engine;

namespace Tests
{
    /// <summary>
    /// A test of the game's own code: besides a fresh engine, it starts with no game singleton left from an
    /// earlier test.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected GameTest()
        {
            ResetGameStatics();
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base disposal runs first, then the statics are cleared a second time.
            ResetGameStatics();
        }

        protected static void ResetGameStatics()
        {
            Assembly game = typeof(SimpleSingleton<>).Assembly;
            foreach (Type type in game.GetTypes())
            {
                if (type.IsGenericTypeDefinition || !type.IsClass)
                {
                    continue;
                }
                foreach (Type generic in new[] { typeof(SimpleSingleton<>), typeof(UnitySingleton<>), typeof(NoSingleton<>) })
                {
                    Type closed;
                    try
                    {
                        // MakeGenericType throws ArgumentException when the type breaks the
                        // generic's constraints; that pair is skipped.
                        closed = generic.MakeGenericType(type);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    foreach (FieldInfo field in closed.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                    {
                        // Only fields typed as the class itself are cleared, so other static state
                        // on the singleton type stays.
                        if (field.FieldType == type)
                        {
                            field.SetValue(null, null);
                        }
                    }
                }
            }
            typeof(Assets.Dependencies.GlobalRoot).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
