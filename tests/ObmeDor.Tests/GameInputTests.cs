/*
 * Checks that GameInput's menu commands fire on edges: each compares a pad's current state with
 * its previous one, so a button press, or the left stick crossing three quarters, counts only on
 * the frame it changes. The tests write the public previousGamePadState and currentGamePadState
 * arrays directly, so no real pad is polled.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    public class GameInputTests
    {
        private static GamePadState Pad(Vector2 leftStick, params Buttons[] buttons)
        {
            // Right stick and both triggers stay zero, so two states differ only in the left stick
            // and the listed buttons.
            return new GamePadState(leftStick, Vector2.Zero, 0, 0, buttons);
        }

        [Fact]
        public void MenuCommandsFireOnlyOnTheFrameAButtonGoesDownOnAnyPad()
        {
            GameInput input = new GameInput();
            // Pad index 2 rather than 0, to show that commands come from any pad.
            input.previousGamePadState[2] = Pad(Vector2.Zero);
            input.currentGamePadState[2] = Pad(Vector2.Zero, Buttons.Start);
            Assert.True(input.MenuSelect);
            Assert.False(input.MenuCancel);

            // Held from the frame before: no new press.
            input.previousGamePadState[2] = input.currentGamePadState[2];
            Assert.False(input.MenuSelect);
        }

        [Fact]
        public void TheLeftStickStepsTheMenuOnlyWhenItCrossesThreeQuarters()
        {
            GameInput input = new GameInput();
            input.previousGamePadState[0] = Pad(new Vector2(0, 0.5f));
            input.currentGamePadState[0] = Pad(new Vector2(0, 0.74f));
            Assert.False(input.MenuUp);

            input.currentGamePadState[0] = Pad(new Vector2(0, 0.75f));
            Assert.True(input.MenuUp);

            input.previousGamePadState[0] = input.currentGamePadState[0];
            input.currentGamePadState[0] = Pad(new Vector2(0, 1));
            Assert.False(input.MenuUp);
        }
    }
}
