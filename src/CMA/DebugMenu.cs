/*
 * Debug quick menu whose items edit the save data directly. They clear the store inventory, zero
 * the score or add fixed amounts to it. InitMenu binds each label to one of the handler methods
 * below, and the menu calls that handler when the item is picked. ExitScreen refreshes the
 * progress manager after these edits, goes back to the main quick menu and updates the model sets.
 * Draw adds the current total credits in the top-right area over the base menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class DebugMenu : QuickMenu
    {
        // menu variation arrays
        String[] mouseModelSetNames = { "Toon", "Realistic" };

        String[] weaponModelSetNames = { "Placeholder", "Final" };

        String[] enemyModelSetNames = { "Placeholder", "Final" };

        public DebugMenu()
            : base("DebugMenu", "DEBUG MENU")
        {
        }

        public override void InitMenu()
        {
            // Each delegate is bound to this instance, so the handlers act on the shared GameData
            // save through the methods below.
            AddMenuItem("Reset Store Items", new QuickMenuItem.MenuSelectionFunction(ClearAllMenuItem));

            AddMenuItem("Erase Money", new QuickMenuItem.MenuSelectionFunction(ZeroFundsMenuItem));
            AddMenuItem("Add 1,000", new QuickMenuItem.MenuSelectionFunction(Add1KMenuItem));
            AddMenuItem("Add 10,000", new QuickMenuItem.MenuSelectionFunction(Add10KMenuItem));
            AddMenuItem("Add 100,000", new QuickMenuItem.MenuSelectionFunction(Add100KMenuItem));
            AddMenuItem("Add 1,000,000", new QuickMenuItem.MenuSelectionFunction(Add1MillionMenuItem));
            AddMenuItem("Add 100,000,000", new QuickMenuItem.MenuSelectionFunction(Add100MillionMenuItem));
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void ExitScreen()
        {
            base.ExitScreen();

            // Called after base.ExitScreen and before the next screen is shown, so progress data
            // reflects any score or inventory changes made in this menu.
            GameData.progressManager.Refresh();

            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);

            // changes to model set variations get reset here
            ModelManager.UpdateModelSets();
        }

        public void ClearAllMenuItem()
        {
            // GetLength(0) gives the number of inventory entries. Each entry holds its own
            // quantity array, whose length is read separately.
            int l0 = GameData.saveGameContainer.saveGameData.globalInventory.inventory.GetLength(0);

            for (int i = 0; i < l0; i++)
            {
                int l1 = GameData.saveGameContainer.saveGameData.globalInventory.inventory[i].quantity.GetLength(0);

                for (int j = 0; j < l1; j++)
                {
                    GameData.saveGameContainer.saveGameData.globalInventory.inventory[i].quantity[j] = 0;
                }
            }

            // reset defaults
            GameData.saveGameContainer.saveGameData.globalInventory.AddDefaults();
        }

        /// <summary>
        /// Sets every quantity slot of every inventory entry to that entry's max value.
        /// </summary>
        public void UnlockAllMenuItem()
        {
            int l0 = GameData.saveGameContainer.saveGameData.globalInventory.inventory.GetLength(0);

            for (int i = 0; i < l0; i++)
            {
                int maxVal = GameData.saveGameContainer.saveGameData.globalInventory.inventory[i].max;
                int l1 = GameData.saveGameContainer.saveGameData.globalInventory.inventory[i].quantity.GetLength(0);

                for (int j = 0; j < l1; j++)
                {
                    GameData.saveGameContainer.saveGameData.globalInventory.inventory[i].quantity[j] = maxVal;
                }
            }
        }

        public void ZeroFundsMenuItem()
        {
            GameData.saveGameContainer.saveGameData.ResetScore();
        }

        public void Add1KMenuItem()
        {
            GameData.saveGameContainer.saveGameData.AddToScore(1000);
        }

        public void Add10KMenuItem()
        {
            GameData.saveGameContainer.saveGameData.AddToScore(10000);
        }

        public void Add100KMenuItem()
        {
            GameData.saveGameContainer.saveGameData.AddToScore(100000);
        }

        public void Add1MillionMenuItem()
        {
            GameData.saveGameContainer.saveGameData.AddToScore(1000000);
        }

        public void Add100MillionMenuItem()
        {
            // Each Add item adds its fixed amount to the running score, so repeated picks stack.
            GameData.saveGameContainer.saveGameData.AddToScore(100000000);
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            Color globalColor = Color.White;
            // Fixed screen coordinates, not tied to the menu's target rectangle.
            Vector2 fundsStringPosition = new Vector2(800, 200);

            TransitionScreen.game.spriteBatch.Begin();

            // The overlay renderer formats the total credits, so the text matches the in-game
            // score display.
            string fundsLeftString = GameData.overlayRenderer.ConvertScoreToString(GameData.saveGameContainer.saveGameData.totalCredits);
            string fundsString = ("FUNDS: " + fundsLeftString);
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont, fundsString, fundsStringPosition, globalColor);

            TransitionScreen.game.spriteBatch.End();
        }
    }
}
