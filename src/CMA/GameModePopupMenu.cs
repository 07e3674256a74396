/*
 * Shows a popup with one entry per game mode and lets the player pick the mode stored in the saved
 * arena configuration. Entries are created unnamed when the menu is built. They are named from the
 * store catalogue's game-mode category on content load, and each reset enables them according to
 * the saved inventory. Choosing an entry writes the mode, refreshes the game menu's text and
 * closes the popup. Drawing adds the highlighted mode's description and an unlock count under the
 * list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class GameModePopupMenu : PopUpMenu
    {
        /// <summary>
        /// Top-left of the description block, fixed once in the constructor from the centred
        /// rectangle.
        /// </summary>
        Vector2 infoPos;
        /// <summary>
        /// Rebuilt on every Reset and drawn one line above infoPos.
        /// </summary>
        string unlockText;

        public GameModePopupMenu ()
            :base("GameModePopupMenu", "Select Game Mode")
        {
            // The rectangle must be set first because infoPos is derived from it: 16 pixels in
            // from the left edge, and 48 pixels plus one small-font line up from the bottom edge.
            SetTargetRectCentered(500, 300);

            infoPos = new Vector2(targetRect.X + 16,
                targetRect.Y + targetRect.Height - 48 - TransitionScreen.smallFont.LineSpacing);
        }

        public override void InitMenu()
        {
            int items = (int)EGameMode.NumTypes;

            // Names are left empty here and filled in LoadContent; menu item i stands for game
            // mode i.
            for (int i=0;i<items;i++)
                AddMenuItem("", SelectMode);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            int items = (int)EGameMode.NumTypes;

            // Relies on the store's game-mode items being in the same order as EGameMode, since
            // index i picks both the menu item and the catalogue entry.
            for (int i = 0; i < items; i++)
                SetMenuItemName(i, GameData.storeItemManager.category[(int)EItemCategory.GameModes].items[i].name);
        }

        public override void Reset()
        {
            base.Reset();

            int unlockedItems = 0;
            int items = (int)EGameMode.NumTypes;

            for (int i = 0; i < items; i++)
            {
                // A mode counts as unlocked when the saved inventory holds a positive quantity of
                // it; other modes stay listed but cannot be selected.
                if (GameData.saveGameContainer.saveGameData.globalInventory.inventory[
                    (int)EItemCategory.GameModes].quantity[i] > 0)
                {
                    SetMenuItemSelectable(i, true);
                    unlockedItems++;
                }
                else
                {
                    SetMenuItemSelectable(i, false);
                }
            }

            // Highlights the currently saved mode, so reopening the popup starts on it.
            SetSelection((int)GameData.saveGameContainer.saveGameData.arenaGameConfig.mode);
            // With three of five modes owned this reads "3/5 modes unlocked".
            unlockText = unlockedItems + "/" + items + " modes unlocked";
        }

        public override void ExitScreen()
        {
            // The game menu's mode label is refreshed before the popup closes, so it shows
            // whatever mode is saved by then; passing null to ShowPopup hides the popup.
            GameMenu gameMenu = (GameMenu)game.screenSystem.GetScreen(CMAScreens.GameMenu);
            gameMenu.UpdateGameModeText();
            game.screenSystem.ShowPopup(null);
        }

        public void SelectMode()
        {
            int mode = GetSelection();
            // The menu index is cast straight to the enum, which holds only while items stay in
            // EGameMode order.
            GameData.saveGameContainer.saveGameData.arenaGameConfig.mode = (EGameMode)mode;
            ExitScreen();
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float transitionValue = GetTransitionValue();

            // Nothing extra is drawn while the transition value is zero.
            if (transitionValue == 0.0f)
                return;

            // draw the info box
            string[] descriptionLines = GameData.storeItemManager.category[(int)EItemCategory.GameModes].items[GetSelection()].description;

            game.spriteBatch.Begin();

            // Each description line sits one small-font line spacing below the previous one,
            // starting at infoPos.
            for (int i = 0; i < descriptionLines.GetLength(0); i++)
                game.spriteBatch.DrawString(smallFont, descriptionLines[i], infoPos + new Vector2(0, i * smallFont.LineSpacing), Color.White);


            Vector2 pos = infoPos;
            // The unlock count goes one line above the first description line.
            pos.Y -= smallFont.LineSpacing;
            game.spriteBatch.DrawString(smallFont, unlockText, pos, Color.White);

            game.spriteBatch.End();
        }
    }
}
