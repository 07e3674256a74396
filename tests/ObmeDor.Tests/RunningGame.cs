using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObmeDor.CMA;
using ObmeDor.Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObmeDor.Tests
{
    /// <summary>
    /// The game, started as Program starts it, with a Start press typed on the pads' input once
    /// the intro shows, and stopped when the main menu is up. Tests then drive its screens one
    /// frame at a time on their own thread. Only one GameEngine can exist in a process, since
    /// the screens register themselves in static lists.
    /// </summary>
    public sealed class RunningGame
    {
        public const float Frame = 1 / 60f;

        public readonly GameEngine Game;
        public readonly string BootScreenText;

        private readonly StringWriter screen = new StringWriter();
        private readonly PadInput pads = new PadInput();

        public RunningGame()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Console.SetOut(screen);
            Console.SetIn(pads);

            Game = new GameEngine();
            Thread loop = new Thread(Game.Run);
            loop.Start();
            WaitForScreenText("press START to skip");
            pads.Type("Start");
            WaitForScreenText("Exit Game");
            Game.Exit();
            loop.Join();
            BootScreenText = ScreenText();
        }

        public string ScreenText()
        {
            lock (Console.Out)
            {
                return screen.ToString();
            }
        }

        private void WaitForScreenText(string text)
        {
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while (!ScreenText().Contains(text))
            {
                Assert.True(DateTime.Now < deadline, "The screen never showed \"" + text + "\":\n" + ScreenText());
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs the screens for a number of frames, as GameEngine.Update does once loading is done.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.screenSystem.Update(Frame);
            }
        }

        /// <summary>
        /// Closes any popup and goes back to the main menu with the pads let go, so each test
        /// starts from there.
        /// </summary>
        public void BackToMainMenu()
        {
            for (int i = 0; i < 4; i++)
            {
                Hold(i);
            }
            if (Shown("currSystemPopup") != null)
            {
                Game.screenSystem.CloseSystemPopup();
            }
            if (Game.screenSystem.GetCurrPopup() != null)
            {
                Game.screenSystem.ShowPopup(null);
            }
            Game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
            Frames(20);
        }

        /// <summary>
        /// Presses buttons on a pad for one frame, then lets them go while the screens change.
        /// </summary>
        public void Press(int pad, params Buttons[] buttons)
        {
            Hold(pad, buttons);
            Frames(1);
            Hold(pad);
            Frames(20);
        }

        /// <summary>
        /// The screen system's current screen or popup, by the name of its field.
        /// </summary>
        public object Shown(string field)
        {
            return typeof(ScreenSystem).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.screenSystem);
        }

        /// <summary>
        /// Gives a connected pad the held buttons for the next frames.
        /// </summary>
        public void Hold(int pad, params Buttons[] buttons)
        {
            GameInput input = Game.gameInput;
            input.previousGamePadState[pad] = input.currentGamePadState[pad];
            input.currentGamePadState[pad] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
        }

        private class PadInput : TextReader
        {
            private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

            public void Type(string line)
            {
                lines.Add(line);
            }

            public override string ReadLine()
            {
                return lines.Take();
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<RunningGame>
    {
    }
}
