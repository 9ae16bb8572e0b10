using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Xunit;

namespace Flatlands.Tests
{
    /// <summary>
    /// One real Game1, run for a frame, on a thread of its own: its OpenGL context belongs to that
    /// thread, so every test hands its work to it through Run.
    /// </summary>
    public class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        internal Game1 game;

        public GameFixture()
        {
            new Thread(() =>
            {
                game = new Game1();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
                game.Dispose();
            }) { IsBackground = true }.Start();
            Run(() => game.RunOneFrame());
        }

        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public void Dispose()
        {
            work.CompleteAdding();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
