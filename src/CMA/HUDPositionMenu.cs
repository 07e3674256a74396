/*
 * Options screen for scaling the HUD. It edits the saved HUDZoomAmount between 50 and 100 percent,
 * and each step refreshes the menu label and the overlay's HUD layout. Draw shows the overlay's
 * draw-area rectangle with instructions, so the player can match it to the screen edge. Holding a
 * direction on any connected pad repeats the step with a shrinking delay. Leaving the screen
 * requests a save and returns to the help and options menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;

namespace ObmeDor.CMA {
    public class HUDPositionMenu : QuickMenu {
        /// <summary>
        /// First repeat delay in seconds. Each repeat multiplies the delay by
        /// inputRepeatTimeoutMod, so steps come 0.2, 0.16, 0.128 s apart and so on, with no lower
        /// limit.
        /// </summary>
        private float startInputRepeatTime = 0.2f;
        private float inputRepeatTimeoutMod = 0.8f;
        /// <summary>
        /// Per-pad hold clock and current repeat delay, both reset whenever that pad's direction is
        /// released.
        /// </summary>
        private float[] holdTime;
        private float[] holdTimeout;
        public HUDPositionMenu() : base("HUDPositionMenu", "HUD Position Adjustment") {
            holdTime = new float[GameInput.MaxInputs];
            holdTimeout = new float[GameInput.MaxInputs];
            SetTargetRectCentered(896, 504);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.DPad, "Change HUD Size  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
        }
        public override void InitMenu() {
            AddMenuItem("Zoom Amount", null);
            // Registers ZoomAmountDown and ZoomAmountUp as the left and right actions of the
            // single item.
            SetLeftRightFunctions(0, ZoomAmountDown, ZoomAmountUp);
        }
        public override void Reset() {
            // Syncs the label and HUD layout with the saved value before the screen shows.
            UpdateZoomAmountText();
            GameData.overlayRenderer.UpdateHUDPositions();

            for (int i = 0; i < GameInput.MaxInputs; ++i) {
                holdTime[i] = 0f;
                holdTimeout[i] = startInputRepeatTime;
            }

            base.Reset();
        }
        public override void Update(float timeSeconds) {
            base.Update(timeSeconds);

            for (int i = 0; i < GameInput.MaxInputs; ++i) {
                GamePadState state = TransitionScreen.game.gameInput.currentGamePadState[i];
                // Pads that are not connected keep their clocks untouched until they reconnect.
                if (state.IsConnected) {
                    // Down counts as left and up as right; if both groups are held, the decrease
                    // wins.
                    if (state.IsButtonDown(Buttons.DPadLeft) ||
                        state.IsButtonDown(Buttons.LeftThumbstickLeft) ||
                        state.IsButtonDown(Buttons.DPadDown) ||
                        state.IsButtonDown(Buttons.LeftThumbstickDown)) {

                        holdTime[i] += timeSeconds;
                        if (holdTime[i] >= holdTimeout[i]) {
                            ZoomAmountDown();
                            // Subtracting the delay rather than zeroing keeps any overshoot: a
                            // 0.25 s frame against a 0.2 s delay leaves 0.05 s toward the next
                            // 0.16 s delay.
                            holdTime[i] -= holdTimeout[i];
                            holdTimeout[i] *= inputRepeatTimeoutMod;
                        }
                    } else if (state.IsButtonDown(Buttons.DPadRight) ||
                        state.IsButtonDown(Buttons.LeftThumbstickRight) ||
                        state.IsButtonDown(Buttons.DPadUp) ||
                        state.IsButtonDown(Buttons.LeftThumbstickUp)) {
                        holdTime[i] += timeSeconds;
                        if (holdTime[i] >= holdTimeout[i]) {
                            ZoomAmountUp();
                            holdTime[i] -= holdTimeout[i];
                            holdTimeout[i] *= inputRepeatTimeoutMod;
                        }
                    } else {
                        holdTime[i] = 0f;
                        holdTimeout[i] = startInputRepeatTime;
                    }
                }
            }
        }
        public void UpdateZoomAmountText() {
            SetMenuItemName(0, "Zoom Amount: " + GameData.saveGameContainer.saveGameData.HUDZoomAmount + "%");
        }
        public void ZoomAmountDown() {
            // The saved amount is held to 50 here and to 100 in ZoomAmountUp; at a limit the call
            // does nothing.
            if (GameData.saveGameContainer.saveGameData.HUDZoomAmount > 50) {
                --GameData.saveGameContainer.saveGameData.HUDZoomAmount;
                UpdateZoomAmountText();
                GameData.overlayRenderer.UpdateHUDPositions();
            }
        }
        public void ZoomAmountUp() {
            if (GameData.saveGameContainer.saveGameData.HUDZoomAmount < 100) {
                ++GameData.saveGameContainer.saveGameData.HUDZoomAmount;
                UpdateZoomAmountText();
                GameData.overlayRenderer.UpdateHUDPositions();
            }
        }
        public override void ExitScreen() {
            // Changes made on this screen are committed through a save request before returning to
            // the help and options menu.
            TransitionScreen.game.RequestSaveGame();

            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.HelpOptionsMenu);
        }
        public override void Draw(float totalSeconds) {
            base.Draw(totalSeconds);

            Vector2 textPos = new Vector2(200, 400);

            TransitionScreen.game.spriteBatch.Begin();

            //draw target box...
            GameData.overlayRenderer.DrawRect(GameData.overlayRenderer.drawAreaRect);

            //explain how to use...
            DrawCenteredString(TransitionScreen.mediumFont, "For maximum visibility, please adjust the", (int)textPos.Y, Color.White);
            textPos.Y += TransitionScreen.mediumFont.LineSpacing;
            DrawCenteredString(TransitionScreen.mediumFont, "Zoom Amount to fit the yellow rectangle", (int)textPos.Y, Color.White);
            textPos.Y += TransitionScreen.mediumFont.LineSpacing;
            DrawCenteredString(TransitionScreen.mediumFont, "at the edge of your screen.", (int)textPos.Y, Color.White);

            TransitionScreen.game.spriteBatch.End();
        }
    }
}
