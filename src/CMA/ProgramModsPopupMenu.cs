/*
 * Popup listing the three program mods, each toggled on or off in the saved arena game
 * configuration. Reset makes a mod selectable only when the global inventory entry at index 6 has
 * quantity 1 for it. It counts those mods for the unlock line and moves the highlight to a
 * starting item. Item labels come from the store's ProgramMods category. Draw shows the
 * highlighted mod's description lines with the unlock count above them.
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
    public class ProgramModsPopupMenu : PopUpMenu {
        Vector2 infoPos;

        string unlockText;

        public ProgramModsPopupMenu() : base("ProgramModsPopupMenu", "Select Mods") {
            SetTargetRectCentered(600, 300);
            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Toggle  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");


            // Description text starts 16 px in from the popup's left edge and one small-font line
            // plus 48 px above its bottom; the unlock count goes one line higher.
            infoPos = new Vector2((float)this.targetRect.X + 16f,
            (float)(this.targetRect.Y + this.targetRect.Height - 48 - TransitionScreen.smallFont.LineSpacing));
        }
        public override void InitMenu() {
            // Three items, one per mod index; the same index addresses store items, inventory
            // quantities and the modifiers array.
            int num = 3;
            for (int i = 0; i < num; ++i) {
                AddMenuItem("Mod", SelectMod);
            }
        }
        public override void Reset()
        {
            base.Reset();

            int modsUnlocked = 0;
            int num = 3;
            for (int i = 0; i < num; ++i) {
                UpdateModText(i);
                SetMenuItemSelectable(i, GameData.saveGameContainer.saveGameData.globalInventory.inventory[6].quantity[i] == 1);
                if (GameData.saveGameContainer.saveGameData.globalInventory.inventory[6].quantity[i] == 1) {
                    ++modsUnlocked;

                }
            }

            // Clearing the selection and then moving down leaves the choice of starting highlight
            // to SelectDown.
            SetSelection(-1);
            SelectDown();

            // With mods 0 and 2 unlocked this reads "2/3 mods unlocked".
            unlockText = modsUnlocked + "/" + num + " mods unlocked";
        }
        public void UpdateModText(int index) {
            string itemName = GameData.storeItemManager.category[(int)EItemCategory.ProgramMods].items[index].name;
            string onOff = "";
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[index]) {
                onOff = "ON";
            }
            else {
                onOff = "OFF";
            }
            string fullStr = itemName + ": " + onOff;
            SetMenuItemName(index, fullStr);
        }
        public override void ExitScreen()
        {         
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }
        public void SelectMod() {
            int selection = GetSelection();
            // Flips the flag for the highlighted item and rewrites only that label, so "Name: OFF"
            // becomes "Name: ON".
            GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[selection] = !GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[selection];
            UpdateModText(selection);
        }
        public void SelectFadeDone() {
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }
        public override void Draw(float totalSeconds)
        {
            //Draw Menu
            base.Draw(totalSeconds);
            float percentAlphaStep = this.GetTransitionValue();
            int selection = GetSelection();
            // Nothing extra is drawn while the popup is fully transitioned out.
            if (percentAlphaStep == 0f) {
                return;
            }

            string[] desc = GameData.storeItemManager.category[(int)EItemCategory.ProgramMods].items[selection].description;

            TransitionScreen.game.spriteBatch.Begin();
            // desc is a one-dimensional string array, so GetLength(0) is its line count; each line
            // is drawn one small-font line below the last.
            int lines = desc.GetLength(0);
            Vector2 linePos = infoPos;
            for (int i = 0; i < lines; ++i) {
                TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, desc[i], linePos, Color.White);
                linePos.Y += TransitionScreen.smallFont.LineSpacing;
            }

            Vector2 pos = infoPos;
            pos.Y -= TransitionScreen.smallFont.LineSpacing;

            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, unlockText, pos, Color.White);

            TransitionScreen.game.spriteBatch.End();

        }
    }
}
