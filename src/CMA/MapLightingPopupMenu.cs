/*
 * Lets the player pick one of three map lighting levels for the arena. The chosen item's index is
 * stored in the saved arenaGameConfig.mapLighting, and the game menu's lighting label is refreshed
 * before the popup closes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class MapLightingPopupMenu : PopUpMenu
    {
        Vector2 infoPos;

        public MapLightingPopupMenu()
            : base("MapLightingPopupMenu", "Select Lighting")
        {
            SetTargetRectCentered(600, 300);
            // Hint text sits 16 pixels in from the popup's left edge, one small-font line above a
            // 48-pixel bottom margin.
            infoPos = new Vector2(targetRect.X + 16, targetRect.Y + targetRect.Height - 48 - TransitionScreen.smallFont.LineSpacing);
        }

        public override void InitMenu()
        {
            // All three items share one handler, which stores the selected index, so the stored
            // value is 0, 1 or 2 in this listed order.
            AddMenuItem("Full Bright (Classic)", new QuickMenuItem.MenuSelectionFunction(LightingSelectMenuItem));
            AddMenuItem("Half Bright", new QuickMenuItem.MenuSelectionFunction(LightingSelectMenuItem));
            AddMenuItem("Darkness", new QuickMenuItem.MenuSelectionFunction(LightingSelectMenuItem));
        }

        public override void Reset()
        {
            base.Reset();
            // Starts the highlight on the saved lighting.
            SetSelection(GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting);
        }

        //---------------------------------------------
        public override void ExitScreen()
        {
            // update the text for the lighting on the quick menu screen
            GameMenu gameMenu = (GameMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.GameMenu);
            // The label is updated before the popup closes, so the game menu shows the new choice
            // as soon as it is visible again.
            gameMenu.UpdateMapLightingText();
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }
        //---------------------------------------------
        public void LightingSelectMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting = GetSelection();
            ExitScreen();
        }

        public override void Draw (float totalSeconds)
        {
            base.Draw (totalSeconds);
            float transitionValue = GetTransitionValue();
            if (transitionValue == 0)
                return;

            // draw text
            TransitionScreen.game.spriteBatch.Begin();
            // Drawn only while the popup is at least partly visible, since a zero transition
            // returns above.
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, "Press Y in game to change lighting mode", infoPos, Color.White);
            TransitionScreen.game.spriteBatch.End();
        }
    } // class MapLightingPopupMenu
} // namespace ObmeDor.CMA
