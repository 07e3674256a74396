/*
 * Shows the arena game setup menu. Each item opens a popup that edits the saved arenaGameConfig,
 * and popups such as the lighting one call back into the Update*Text methods so the labels show
 * the current choice. Reset refreshes every label except Program Mods and puts the cursor on Start
 * Game. Start Game copies the difficulty into GameData.shortcuts and moves on to player selection.
 * Draw adds a panel listing active program mods and a 3D preview of the chosen map.
 */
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
    public class GameMenu : QuickMenu
    {
        Vector2 mapPos;
        Vector2 mapPosCenter;

        NineSliceRect backRoundRect;
        Vector2 modsPos;

        public GameMenu()
            : base("GameMenu", "Game Menu")
        {
            // Target rect is 1024 by 576 at (128, 72).
            SetTargetRect(new Rectangle(128, 72, 1024, 576));
            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Select  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
            mapPosCenter = new Vector2(900, 300);
            mapPos = mapPosCenter;
            // mapPos is 128 up and left of the preview centre, for example (900, 300) becomes
            // (772, 172). LoadContent builds the panel from it.
            mapPos.X -= 128;
            mapPos.Y -= 128;
        }

        public override void InitMenu()
        {
            // Item order fixes the indices used by SetMenuItemName and SetSelection: 0 Game Mode,
            // 1 Difficulty, 2 Map, 3 Program Mods, 4 Lighting, 5 Projection, 6 Start Game.
            // Reordering these requires changing those numbers.
            AddMenuItem("Game Mode", new QuickMenuItem.MenuSelectionFunction(GameModeMenuItem));
            AddMenuItem("Difficulty", new QuickMenuItem.MenuSelectionFunction(DifficultyMenuItem));
            AddMenuItem("Map", new QuickMenuItem.MenuSelectionFunction(MapMenuItem));
            AddMenuItem("Program Mods", new QuickMenuItem.MenuSelectionFunction(ProgramModsMenuItem));
            AddMenuItem("Lighting", new QuickMenuItem.MenuSelectionFunction(MapLightingMenuItem));
            AddMenuItem("Projection", new QuickMenuItem.MenuSelectionFunction(ProjectionMenuItem));
            AddMenuItem("Start Game", new QuickMenuItem.MenuSelectionFunction(StartGameMenuItem));
        }

        public override void LoadContent()
        {
            // Panel is 64 left and 32 above mapPos. With mapPos (772, 172) the panel is (708, 140)
            // at 384 by 320, and the mod text starts at its bottom-left corner, (708, 460).
            Rectangle rect = new Rectangle((int)(mapPos.X - 64), (int)(mapPos.Y - 32), 384, 320);
            backRoundRect = new NineSliceRect(TextureManager.playerRectSource, rect);

            modsPos.X = rect.X;
            modsPos.Y = rect.Y + rect.Height;

            base.LoadContent();
        }

        public void UpdateGameModeText()
        {
            SetMenuItemName(0, "Game Mode: " + GameData.saveGameContainer.saveGameData.arenaGameConfig.mode);
        }

        public void UpdateDifficultyText()
        {
            SetMenuItemName(1, "Difficulty: " + GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty.ToString());
        }

        public void UpdateMapText()
        {
            int mapIdx = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;
            // The saved map value indexes the Maps store category, so it must stay below that
            // category's item count.
            string name = GameData.storeItemManager.category[(int)EItemCategory.Maps].items[mapIdx].name;
            SetMenuItemName(2, "Map: " + name);
        }

        public void UpdateMapLightingText()
        {
            int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting;
            // The label is read from the lighting popup's own item list at the saved index, so
            // that popup's item order defines what the label says.
            MapLightingPopupMenu mapLighthingPopupMenu = (MapLightingPopupMenu)GameData.screenManager.GetScreen(CMAScreens.MapLightingPopupMenu);
            string name = mapLighthingPopupMenu.GetMenuItemName(map);
            SetMenuItemName(4, "Lighting: " + name);
        }

        public void UpdateProjectionText()
        {
            int projection = GameData.saveGameContainer.saveGameData.arenaGameConfig.projection;
            ProjectionPopupMenu projectionPopupMenu = (ProjectionPopupMenu)GameData.screenManager.GetScreen(CMAScreens.ProjectionPopupMenu);
            string name = projectionPopupMenu.GetMenuItemName(projection);
            SetMenuItemName(5, "Projection: " + name);
        }

        public override void Reset()
        {
            UpdateGameModeText();
            UpdateDifficultyText();
            UpdateMapText();
            UpdateMapLightingText();
            UpdateProjectionText();
            // Index 6 is Start Game.
            SetSelection(6);
            base.Reset();
        }

        //---------------------------------------------
        public override void ExitScreen()
        {
            // Backing out returns to the main quick menu rather than popping a stack.
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
        }
        //---------------------------------------------
        public void GameModeMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.GameModePopupMenu);
        }
        //---------------------------------------------
        public void DifficultyMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.DifficultyPopupMenu);
        }
        //---------------------------------------------
        public void MapMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.MapSelectPopupMenu);
        }
        //---------------------------------------------
        public void MapLightingMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.MapLightingPopupMenu);
        }
        //---------------------------------------------
        public void ProjectionMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ProjectionPopupMenu);
        }
        //---------------------------------------------
        public void StartGameMenuItem()
        {
            // Insane shares difficultyInt 2 and is told apart only by bInsane. Every other level
            // passes its enum value as the integer.
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty == EDifficultyLevels.Insane)
            {
                GameData.shortcuts.difficultyInt = 2;
                GameData.shortcuts.bInsane = true;
            }
            else
            {
                GameData.shortcuts.difficultyInt = (int)GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty;
                GameData.shortcuts.bInsane = false;
            }
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.PlayerSelectScreen);
        }
        //---------------------------------------------
        public void ProgramModsMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ProgramModsPopupMenu);
        }
        //---------------------------------------------------------

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);
            float transitionValue = GetTransitionValue();
            // Nothing beyond the base menu is drawn while fully transitioned out.
            if (transitionValue == 0)
                return;

            // The fade value scales text alpha, for example 0.5 gives 127. The panel itself is
            // drawn in roundedRectColor without this alpha.
            byte alpha = (byte)(transitionValue * 255);

            // SaveState restores the device's render states when the batch ends, so the 3D map
            // draw that follows does not inherit sprite settings.
            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, backRoundRect, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);
            DrawProgramModIcons(alpha);
            TransitionScreen.game.spriteBatch.End();

            // draw the map
            int mapIdx = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;
            GameData.orthoRenderer.DrawInitForMenu();
            // The same map index picks the level model and its centre offset, so both model tables
            // must hold an entry for every map.
            GameData.orthoRenderer.Draw3DObjectMap(ModelManager.levelModelsNormal[mapIdx], ModelManager.mapCenters.offset[mapIdx], mapPosCenter, 100, mapIdx); 
        }

        public void DrawProgramModIcons(byte colorAlpha)
        {
            Vector2 modIconPos = new Vector2(0, targetRect.Y + targetRect.Height - 128);
            // Only the first three modifier flags are checked. Each flag i is named by item i of
            // the ProgramMods category, so the two lists must stay in the same order.
            int numMods = 3;
            string text;
            int activeMods = 0;
            Color textColor = Color.White;
            textColor.A = colorAlpha;
            SpriteFont font = TransitionScreen.mediumFont;
            for (int i = 0; i < numMods; i++)
            {
                if (GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[i])
                    activeMods++;
            }
            // Counting first decides between the single "No Active Mods" line and a label followed
            // by a list.
            if (activeMods == 0)
            {
                text = "No Active Mods";
                TransitionScreen.game.spriteBatch.DrawString(font, text, modsPos, textColor);
            }
            else
            {
                text = "Active Mods:";
                TransitionScreen.game.spriteBatch.DrawString(font, text, modsPos, textColor);
                modIconPos = modsPos;
                // Names start 160 pixels to the right of the label and stack one font line apart.
                // For example, with two active mods the second sits one LineSpacing below the
                // first.
                modIconPos.X += 160;
                for (int i = 0; i < numMods; i++)
                {
                    if (GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[i])
                    {
                        TransitionScreen.game.spriteBatch.DrawString(font, GameData.storeItemManager.category[(int)EItemCategory.ProgramMods].items[i].name, modIconPos, textColor);
                        modIconPos.Y += font.LineSpacing;
                    }
                }
            }
        }
    } // class GameMenu
} // namespace ObmeDor.CMA
