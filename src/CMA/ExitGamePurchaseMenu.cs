/*
 * A pop-up offered in trial mode that lets a player buy the game with A or X, or quit the
 * application with B or Y. Reset records the current trial state. If the game is already unlocked,
 * Reset closes the pop-up and resets the main quick menu instead. After a purchase is started,
 * Update polls the trial flag each frame, since no purchase event arrives, and calls Reset once
 * the flag changes. Draw lists GameData's sell-sheet lines inside the pop-up, faded and scaled by
 * the transition value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class ExitGamePurchaseMenu : PopUpMenu
    {
        /// <summary>
        /// Set once a purchase has been started; only then does Update compare the trial flag
        /// against bTrialMode.
        /// </summary>
        private bool bPurchaseAttempt = false;
        /// <summary>
        /// Trial state captured at Reset, used as the baseline for spotting a completed purchase.
        /// </summary>
        private bool bTrialMode;

		public ExitGamePurchaseMenu()
			: base("ExitGamePurchaseMenu", "Purchase ObmeDor Arena")
		{
            // Centres an 800 by 512 target rectangle, which Draw uses as the origin for its text.
            SetTargetRectCentered(800, 512);
            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Purchase Game  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Exit Game");
        }

		public override void InitMenu()
        {
		}

        public override void Reset()
        {
            base.Reset();
            bPurchaseAttempt = false;

            bTrialMode = Guide.IsTrialMode;

            // if not trial mode and show up for some reason, get out of here and show main menu
            if (!Guide.IsTrialMode)
            {
                GameEngine game = TransitionScreen.game;
                game.screenSystem.ShowPopup(null);

                // make sure main quick menu is resetted properly
                MainQuickMenu screen = (MainQuickMenu)game.screenSystem.GetScreen(CMAScreens.MainQuickMenu);
                screen.Reset();
            }
        }

        public override void AButton()
        {
            GameEngine game = TransitionScreen.game;
            // Starts the purchase for the controller that pressed the button, because Update sets
            // currControllerIndex just before calling this.
            game.AttempPurchase(currControllerIndex);
            bPurchaseAttempt = true;
        }

        public override void ExitScreen()
        {
            GameEngine game = TransitionScreen.game;
            // Overrides the usual screen exit, so backing out of this pop-up quits the whole game.
            game.Exit();
        }

        public override void Update(float timeSeconds)
        {
            base.Update(timeSeconds);

            // super hack! no event when user purchase game
            if (bPurchaseAttempt)
            {
                GameEngine game = TransitionScreen.game;
                if (game.bUseXboxLive && (bTrialMode != Guide.IsTrialMode))
                {
                    Reset();
                }
            }

            // Every connected pad among the four is checked, and its index is stored before its
            // presses are handled so that AButton acts for that pad.
            for (int controllerIndex = 0; controllerIndex < 4; controllerIndex++)
            {
                GamePadState padState = TransitionScreen.game.gameInput.currentGamePadState[controllerIndex];
                if (padState.IsConnected)
                {
                    currControllerIndex = controllerIndex;
                    if ((TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.A, controllerIndex)) ||
                        (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.X, controllerIndex)))
                    {
                        AButton();
                    }

                    if ((TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.B, controllerIndex)) ||
                        (TransitionScreen.game.gameInput.IsNewButtonPress(Buttons.Y, controllerIndex)))
                    {
                        ExitScreen();
                    }
                }
            }
        }

		public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float alpha = GetTransitionValue();
            if (alpha == 0.0f)
                return;

            Color color = Color.White;
            // The transition value becomes the text alpha; for example, 0.5 gives 127.
            byte a = (byte)(255 * alpha);
            color.A = a;

            int numSellSheetLines = GameData.sellSheetList.Count;
            Vector2 textPos = new Vector2(targetRect.X + 32, targetRect.Y + 48);
            TransitionScreen.game.spriteBatch.Begin();
            for (int i = 0; i < numSellSheetLines; i++)
            {
                // The text fades with the transition and, as in the quick menus, grows in with it.
                TransitionScreen.game.spriteBatch.DrawString(
                    TransitionScreen.mediumFont, GameData.sellSheetList[i], 
                    textPos, color, 0, Vector2.Zero, alpha, SpriteEffects.None, 0f);
                textPos.Y += TransitionScreen.mediumFont.LineSpacing;
            }
            TransitionScreen.game.spriteBatch.End();
        }
	}
}
