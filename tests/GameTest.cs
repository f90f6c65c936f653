using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Shell;
using SkateUniverse.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SkateUniverse.Tests
{
    /// <summary>
    /// Boots the game through the host, as a person starts it, and reads what it printed.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        protected GameHost Game;

        protected GameTest()
        {
            Console.SetOut(TextWriter.Synchronized(output));
            // Every test is a new launch, but all share one process: a coupon request left pending by an earlier
            // launch would be sent at the next.
            typeof(EndlessRunner).GetField("submittedTicketRequest", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        protected string Output
        {
            get { return output.ToString(); }
        }

        /// <summary>Starts the game and waits for the title screen.</summary>
        protected GameHost Boot(string prefsPath = null, int seed = 7)
        {
            Game?.Dispose();
            Game = new GameHost(seed, prefsPath);
            Game.Boot();
            WaitFor(() => Top == "TitleScreen", 10f);
            return Game;
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Game.Execute(command);
            }
        }

        /// <summary>Runs frames until the condition holds; fails after the timeout (game seconds).</summary>
        protected void WaitFor(Func<bool> condition, float seconds)
        {
            for (float t = 0; !condition(); t += GameHost.FrameTime)
            {
                Assert.True(t < seconds, "timed out waiting");
                Game.Frame();
            }
        }

        protected string Top
        {
            get { return Game.Screens.Count == 0 ? null : Game.Screens[Game.Screens.Count - 1].name; }
        }

        protected T Screen<T>() where T : Component
        {
            return Game.Screens.Select(s => s.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        protected string Label(string name)
        {
            return Game.Find(name).GetComponent<UILabel>().text;
        }

        /// <summary>From the title through gear select (using both selectors) to park select.</summary>
        protected void ToParkSelect()
        {
            Run("tap playButton");
            WaitFor(() => Top == "GearSelectScreen", 3f);
            Run("tap NextHelmet", "wait 0.3", "tap NextBoard", "wait 0.3", "tap okayButton");
            WaitFor(() => Top == "LevelSelectOverlayScreen", 3f);
        }

        /// <summary>From the title to a run in the given park (its select widget), skater on the board.</summary>
        protected void StartRun(string park = "jungleLevelSelect")
        {
            ToParkSelect();
            Run("tap " + park, "tap skateButton");
            WaitFor(() => Game.State == "Game", 3f);
            WaitFor(() => Game.GameManager.PlayerCharacter.GetCameraTarget().AllowUpdate, 3f);
        }

        public virtual void Dispose()
        {
            Game?.Dispose();
            Console.SetOut(console);
        }
    }
}
