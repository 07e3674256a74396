/*
 * Lets each connected gamepad toggle the vibration flag in its own score card with A, and leave
 * the screen with B or Back. Update polls every pad each frame using its current and previous
 * states. Leaving requests a save and shows the help and options menu. Draw adds nothing to the
 * base screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class PlayerSettingsScreen : PlayScreen
    {
        public PlayerSettingsScreen()
        {
                
        }

        public override void Initialize()
        {
        }

        public override void LoadContent()
        {
        }

        public override void Update(float totalSeconds)
        {
            
            // Pad index i also selects scoreCard[i], so each controller changes only its own
            // setting.
            for (int i = 0; i < GameInput.MaxInputs; ++i)
            {
                GamePadState gamePadState = TransitionScreen.game.gameInput.currentGamePadState[i];

                GamePadState previousGamePadState = TransitionScreen.game.gameInput.previousGamePadState[i];

                if (gamePadState.IsConnected)
                {
                    if (gamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        // Pressed now but released last frame fires once per press; holding the
                        // button does nothing more.
                        if (previousGamePadState.Buttons.B == ButtonState.Released)
                        {
                            PrevScreen();
                            // Returning stops the loop, so later pads are not checked after
                            // leaving.
                            return;
                        }
                    }
                    if (gamePadState.Buttons.Back == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.Back == ButtonState.Released)
                        {
                            PrevScreen();
                            return;
                        }
                    }
                    if (gamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.A == ButtonState.Released)
                        {
                            GameData.saveGameContainer.saveGameData.scoreCard[i].bVibration = !GameData.saveGameContainer.saveGameData.scoreCard[i].bVibration;
                        }
                    }
                }
            }
        }

        void PrevScreen()
        {
            // The save is requested before switching screens, after every toggle made on this
            // screen.
            TransitionScreen.game.RequestSaveGame();

            if (TransitionScreen.game.bUseMenu)
            {
                TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.HelpOptionsMenu);
                return;
            }

            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.HelpOptionsMenu);
        }
        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);
        }

        public void DrawText(int playerIndex)
        {
        }
    }
}
