using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts from a fresh engine state with its own data folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataDir = Directory.CreateTempSubdirectory("engine-test").FullName;

        protected EngineTest()
        {
            EngineLoop.DataPath = DataDir;
            EngineLoop.Reset();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(DataDir, true);
        }
    }
}
