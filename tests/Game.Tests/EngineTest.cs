using System;
using System.IO;
using UnityStandIn;

namespace Game.Tests
{
    // Base of the tests that run the game's code on the engine stand-in: a fresh world, reading the tests' own Resources.
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "TestResources");
            // A new temporary folder per test, so data persisted by one test is not found by the
            // next.
            Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            // Reset after the paths are set, so the new world uses them.
            Engine.Reset();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
        }
    }
}
