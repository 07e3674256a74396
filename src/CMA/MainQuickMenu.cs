/*
 * Builds the title menu of nine entries, each of which opens a screen, a popup or an action
 * through the shared screen system. Reset restarts the menu song, relabels the Progress entry with
 * the current overall percentage and, outside trial mode, disables Unlock Full Game. Update keeps
 * that label in step whenever the percentage changes. Draw fades and scales a logo image and the
 * version text in with the menu's transition value, and the first time the menu is fully shown
 * after a Reset it tries to show the welcome popup. Several methods address entries by index, so
 * they depend on InitMenu's order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class MainQuickMenu : QuickMenu
    {
        #region | Variables |

        private SpriteFont versionFont;
        private Vector2 versionPos;

        private Vector2 cmPrintPos;
        private Vector2 cmPrintOrigin;

        private Vector2 moneyPos;
        /// <summary>
        /// Percentage last written into the Progress label. Update compares against it so the label
        /// is rewritten only when the value changes.
        /// </summary>
        int lastProgress = 0;

        /// <summary>
        /// Armed by Reset and cleared by Draw after one welcome-popup attempt.
        /// </summary>
        bool bAttemptToDisplayInfoPopup = false;

        #endregion

        #region | Constructor |

        public MainQuickMenu()
            : base("MainQuickMenu", "OBMEDOR ARENA")
        {
            SetTargetRectCentered(640, 512);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Select");
        }

        public override void InitMenu()
        {
            AddMenuItem("Play Game", PlayGameMenuItem);
            AddMenuItem("Store", StoreMenuItem);
            AddMenuItem("Progress", ProgressMenuItem);
            AddMenuItem("Scores", ScoresMenuItem);
            AddMenuItem("Awards", AwardsMenuItem);
            AddMenuItem("Help & Options", HelpOptionsMenuItem);
            AddMenuItem("Unlock Full Game", UnlockFullGameItem);
            AddMenuItem("Gallery", GalleryMenuItem);
            AddMenuItem("Exit Game", ExitGameMenuItem);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            SetFont(TransitionScreen.mediumFont);

            versionFont = TransitionScreen.smallFont;
            Vector2 size = versionFont.MeasureString(TransitionScreen.game.versionText);
            // Places the version text 16 pixels in from the menu's left edge, with its bottom 48
            // pixels above the menu's bottom edge.
            versionPos = new Vector2(targetRect.X + 16, targetRect.Bottom - 48 - size.Y);

            // Top-right corner, inset 32 pixels. Adding the half-size origin below turns this
            // corner into the image centre, so the scaling in Draw grows the image about its
            // middle. For example, a 128-wide image with a right edge of 960 gives x = 960 − 32 −
            // 128 + 64 = 864.
            cmPrintPos = new Vector2(targetRect.Right - 32 - TextureManager.cmPrintImage.Width, targetRect.Y + 32);
            cmPrintOrigin = new Vector2(TextureManager.cmPrintImage.Width / 2, TextureManager.cmPrintImage.Height / 2);
            cmPrintPos += cmPrintOrigin;

            moneyPos = new Vector2(targetRect.X + targetRect.Width / 2, targetRect.Y + MenuScreen.titleSmallFontOffsetY);

        }

        public void UpdateProgress()
        {
            // Index 2 is the Progress entry in InitMenu order.
            SetMenuItemName(2, "Progress: " + GameData.progressManager.overallProgress + "%");
            lastProgress = GameData.progressManager.overallProgress;
        }

        public override void Reset()
        {
            GameData.audioManager.PlaySong(GameData.saveGameContainer.saveGameData.menuSong);
            UpdateProgress();
            if (!Guide.IsTrialMode)
            {
                // Index 6 is Unlock Full Game, which only trial players can choose.
                SetMenuItemSelectable(6, false);
            }
            // Set before base.Reset so that the next fully shown Draw makes one welcome-popup
            // attempt.
            bAttemptToDisplayInfoPopup = true;
            base.Reset();
        }

        public override void ScreenClosed()
        {
        }

        public override void ExitScreen()
        {
        }
        #endregion

        #region | Functions |

        public void PlayGameMenuItem()
        {
            // Players who have not finished training are sent straight into training instead of
            // the game menu.
            if (GameData.saveGameContainer.saveGameData.bTrainingCompleted)
            {
                StartNormalGame();
            }

            else
                StartTraining();
        }

        private void StartNormalGame()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GameMenu);
        }

        private void StartTrialModeGame()
        {
        }

        private void StartTraining()
        {
            ArenaGameScreen screen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            // Training is set up for the controller that made the selection before the game screen
            // is shown.
            screen.SetTrainingModeForPlayer(currControllerIndex);
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.CMAGameScreen);

        }

        public void StoreMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.StoreScreen);
        }

        public void ScoresMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.ScoresScreen);
        }

        public void ProgressMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.ProgressScreen);
        }

        public void AwardsMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.AwardsScreen);
        }

        public void StatsMenuItem()
        {
        }

        public void HelpOptionsMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.HelpOptionsMenu);
        }

        public void DebugMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.DebugMenu);
        }        

        public override void SetNewTrialModeState(bool bNewTrialModeState)
        {
            SetMenuItemSelectable(6, bNewTrialModeState);
            // If trial mode ends while the cursor is on the now-disabled unlock entry, the cursor
            // moves to Help & Options at index 5.
            if (!bNewTrialModeState && GetSelection() == 6)
            {
                SetSelection(5);
            }
        }       

        public void UnlockFullGameItem()
        {
            TransitionScreen.game.AttempPurchase(currControllerIndex);
        }

        public void GalleryMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GalleryScreen);
        }

        public void ExitGameMenuItem()
        {

            // Trial players get the purchase popup instead of a plain exit confirmation.
            if (Guide.IsTrialMode)
            {
                TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ExitGamePurchaseMenu);
            }
            else
            {
                // The shared confirmation popup is reconfigured on each use: its message, a Yes
                // handler that exits, and a null No handler.
                ConfirmationPopupMenu menu = (ConfirmationPopupMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.ConfirmationMenu);
                menu.SetMessage("Are you sure you want to exit?");
                menu.SetYesFunction(ExitGameConfirm);
                menu.SetNoFunction(null);

                TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ConfirmationMenu);
            }   
        }

        public void ExitGameConfirm(int controllerIndex)
        {
            // controllerIndex is not used, so confirming from any controller exits.
            TransitionScreen.game.Exit();
        }
        #endregion

        #region | Update |
        public override void Update(float timeSeconds)
        {
            base.Update(timeSeconds);

            // Polled every frame, so progress changes made elsewhere reach the label without an
            // explicit call.
            if (GameData.progressManager.overallProgress != lastProgress)
            {
                UpdateProgress();
            }
        }

        #endregion

        #region | Draw |

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float val = GetTransitionValue();

            // While the transition value is zero, nothing beyond the base menu is drawn.
            if (val == 0.0f)
                return;

            Color col = Color.White;
            // The transition value maps to alpha. For example, 0.5 gives (byte)127.5 = 127.
            byte a = (byte)(255 * val);
            col.A = a;

            // A value of exactly 1.0 means the transition has completed. The attempt happens once,
            // and the flag is cleared whether or not a popup appeared.
            if (val == 1.0f && bAttemptToDisplayInfoPopup)
            {
                bool bInfoPopup = GameData.DisplayInfoData(EInfoText.Welcome);
                bAttemptToDisplayInfoPopup = false;
                TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.AtMenu);

                // A save is requested only when DisplayInfoData returns true.
                if (bInfoPopup)
                    TransitionScreen.game.RequestSaveGame();
            }

            TransitionScreen.game.spriteBatch.Begin();

            // Both the logo and the version text use the transition value as their scale, so they
            // grow from nothing as the menu appears. The version text stays at full opacity.
            TransitionScreen.game.spriteBatch.Draw(TextureManager.cmPrintImage, cmPrintPos, null, col, 0.0f, cmPrintOrigin, val, SpriteEffects.None, 0.0f);
            TransitionScreen.game.spriteBatch.DrawString(versionFont, TransitionScreen.game.versionText, versionPos, Color.White, 0.0f, Vector2.Zero, val, SpriteEffects.None, 0.0f);

            TransitionScreen.game.spriteBatch.End();
        }

        #endregion
    }
}
