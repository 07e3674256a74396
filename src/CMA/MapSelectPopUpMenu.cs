/*
 * A popup that offers one entry per EMaps value. LoadContent names each entry after the matching
 * store item. Reset restores the saved map choice, marks only maps with a nonzero inventory
 * quantity as selectable, and builds the unlock count text. Choosing an entry writes the map into
 * the arena config, refreshes the game menu's map text and closes the popup. Draw first redraws
 * the frame drawn so far as a backdrop, then the menu, then the unlock text, a rounded panel and a
 * 3D preview of the highlighted map.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class MapSelectPopupMenu :  PopUpMenu
    {
        ResolveTexture2D resolveTex;
        Vector2 mapPos;
        Vector2 mapPosCenter;
        NineSliceRect backRoundRect;
        string unlockText;
        Vector2 unlockPos;

        public MapSelectPopupMenu()
            : base("MapSelectPopupMenu", "Select Map")
        {
            SetTargetRectCentered(600, 400);

            PresentationParameters pp = TransitionScreen.game.GraphicsDevice.PresentationParameters;
            // The texture is sized and formatted like the back buffer so that Draw can copy the
            // current frame into it.
            resolveTex = new ResolveTexture2D(TransitionScreen.game.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);

            int unlockMarginX = 16;
            int unlockMarginY = 48;
            // The unlock text sits 16 pixels in from the left edge. Its top is 48 pixels plus one
            // small-font line above the bottom. With a line spacing of 32, that puts it 80 pixels
            // above the bottom.
            unlockPos = new Vector2(targetRect.X + unlockMarginX, targetRect.Y + targetRect.Height - unlockMarginY - TransitionScreen.smallFont.LineSpacing);
        }


        public override void InitMenu()
        {
            // The map count must match the map store items and level models indexed by selection.
            int numItems = (int)EMaps.NumTypes;
            for (int i = 0; i < numItems; i++)
            {
                AddMenuItem("", MapSelectMenuItem);
            }
        }

        public override void LoadContent()
        {
            // The preview area starts 328 pixels left of the popup's right edge and 48 below its
            // top. The preview centre is offset a further 128 pixels right and down.
            mapPos.X = targetRect.X + targetRect.Width - 8 - 320;
            mapPos.Y = targetRect.Y + 48;
            mapPosCenter = mapPos;
            mapPosCenter.X += 128;
            mapPosCenter.Y += 128;

            // The panel starts 32 pixels left of mapPos and is 320 by 256, so it ends 40 pixels
            // inside the popup's right edge.
            Rectangle rect = new Rectangle((int)(mapPos.X - 32), (int)(mapPos.Y), 320, 256);
            backRoundRect = new NineSliceRect(TextureManager.playerRectSource, rect);

            int numItems = (int)EMaps.NumTypes;
            for (int i = 0; i < numItems; i++)
            {
                // Entry i takes its name from store map item i, so the store category needs at
                // least EMaps.NumTypes items.
                SetMenuItemName(i, GameData.storeItemManager.category[(int)EItemCategory.Maps].items[i].name);
            }

            base.LoadContent();
        }

        public override void Reset()
        {
            base.Reset();
            // The saved choice is selected before the lock pass runs.
            SetSelection(GameData.saveGameContainer.saveGameData.arenaGameConfig.map);

            int unlockedCount = 0;
            int numMaps = GameData.storeItemManager.category[(int)EItemCategory.Maps].items.Count();
            for (int i = 0; i < numMaps; i++)
            {
                // A quantity of 0 means the map is not owned. For example, owning 3 of 8 maps
                // leaves 5 entries unselectable and shows "3/8 maps unlocked".
                if(GameData.saveGameContainer.saveGameData.globalInventory.inventory[(int)EItemCategory.Maps].quantity[i] == 0)
                {
                    SetMenuItemSelectable(i, false);
                }
                else
                {
                    SetMenuItemSelectable(i, true);
                    ++unlockedCount;
                }
            }
            unlockText = unlockedCount + "/" + numMaps + " " + "maps unlocked";
        }

        public override void ExitScreen()
        {
            GameMenu gameMenu = (GameMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.GameMenu);
            gameMenu.UpdateMapText();
            // Passing null to ShowPopup closes this popup.
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }

        public void MapSelectMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.map = GetSelection();

            ExitScreen();
        }

        public override void Draw(float totalSeconds)
        {
            // This copies what has been drawn this frame into resolveTex and draws it back full
            // screen, so the popup appears over it.
            TransitionScreen.game.GraphicsDevice.ResolveBackBuffer(resolveTex);
            TransitionScreen.game.spriteBatch.Begin();
            TransitionScreen.game.spriteBatch.Draw(resolveTex, Vector2.Zero, Color.White);
            TransitionScreen.game.spriteBatch.End();

            base.Draw(totalSeconds);
            float transValue = GetTransitionValue();
            // When the transition value is zero, only the backdrop and base menu are drawn.
            if (transValue == 0.0f)
                return;

            // The alpha follows the transition, so a value of 0.5 gives 127.
            byte alpha = (byte)(255.0f * transValue);
            Color fontColor = Color.White;
            fontColor.A = alpha;
            TransitionScreen.game.spriteBatch.Begin();
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, unlockText, unlockPos, fontColor);
            TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, backRoundRect, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);
            TransitionScreen.game.spriteBatch.End();
            int index = GetSelection();
            // The highlighted index picks the level model and centre offset directly, so both
            // arrays need one entry per map.
            GameData.orthoRenderer.Draw3DObjectMap(ModelManager.levelModelsNormal[index], ModelManager.mapCenters.offset[index], mapPosCenter, 100, index);
        }
    }
}
