/*
 * Plays songs and shows a live frequency visualizer: the menu lists the menu song plus one entry
 * per map, lets the player play any unlocked entry, and shows the selected song's title, tempo and
 * length. InitMenu creates six entries, LoadContent names the map entries from the store's map
 * items, and Reset locks entries whose map the player does not own. Each frame Update turns D-pad
 * left and right into bar width changes and Cancel into leaving for the gallery. Draw renders the
 * bars and then calls DrawSongInfo. Menu index 0 is the menu song and index n is level song n-1
 * throughout.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ObmeDor.Engine;


namespace ObmeDor.CMA
{
    public class MusicPlayerScreen : QuickMenu
    {
        /// <summary>
        /// Width in pixels of each visualizer bar, kept in 1..4 by ModWidth.
        /// </summary>
        int freqWidth = 1;

        /// <summary>
        /// Area the frequency bars are drawn in, computed once in the constructor.
        /// </summary>
        Rectangle vizRect;

        /// <summary>
        /// Set by Reset and cleared once Draw shows the music player info popup, so the popup
        /// appears once per visit.
        /// </summary>
        bool bAttemptToDisplayInfoPopup;

        /// <summary>
        /// Green, yellow and red as vectors; they are the end points of the bar color blend in
        /// Draw.
        /// </summary>
        Vector3 lowV3;
        Vector3 midV3;
        Vector3 highV3;

        /// <summary>
        /// Both arrays are indexed by menu selection, so entry 0 describes the menu song and entry
        /// n describes level song n-1; they need one entry per menu item.
        /// </summary>
        string[] songTitle = new string[] { "Menu Theme", "Trancendance", "Bring Me 7", "Spaced Out [Macro Edit]", "Pepto Remix [Micro Edit]", "Don't Funk With The Chuck" };
        float[] songTempo = new float[] { 100, 140, 144.5f, 145, 160, 140 };

        public MusicPlayerScreen()
            : base("MusicPlayer", "Music Player")
        {
            this.SetTargetRectCentered(1024, 576);

            this.ResetGamePadInstruction();
            this.AddGamePadInstruction(EGamePadTextureID.DPad, "Change Line Thickness  ");
            this.AddGamePadInstruction(EGamePadTextureID.A, "Play Song  ");
            this.AddGamePadInstruction(EGamePadTextureID.B, "Back ");

            // For the 1024x576 target, X moves in 16 and the width drops to 992. Y moves down 288
            // because it uses the height before that height is halved. The height then becomes 288
            // and then 224, leaving 64 pixels below the bars.
            this.vizRect = this.targetRect;
            this.vizRect.X += 16;
            this.vizRect.Width -= 32;
            this.vizRect.Y += this.vizRect.Height / 2;
            this.vizRect.Height -= this.vizRect.Height / 2;
            this.vizRect.Height -= 64;

            this.lowV3 = Color.Green.ToVector3();
            this.midV3 = Color.Yellow.ToVector3();
            this.highV3 = Color.Red.ToVector3();
        }

        public override void InitMenu()
        {
            AddMenuItem("Menu Song", SongSelectMenuItem);
            // Five unnamed slots follow; LoadContent fills in their names, so slot i+1 stands for
            // map item i and level song i.
            int count = 5;
            for (int i = 0; i < count; i++)
            {
                AddMenuItem("", SongSelectMenuItem);
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();

            int count = GameData.storeItemManager.category[(int)EItemCategory.Maps].items.Count();
            for (int i = 0; i < count; i++)
            {
                SetMenuItemName(i + 1, GameData.storeItemManager.category[(int)EItemCategory.Maps].items[i].name);
            }
        }

        public override void Reset()
        {
            base.Reset();
            SetSelection(0);

            // An entry is selectable only while the global inventory holds a nonzero quantity of
            // its map; entry 0 is never changed here.
            int count = GameData.storeItemManager.category[(int)EItemCategory.Maps].items.Count();
            for (int i = 0; i < count; i++)
            {
                if (GameData.saveGameContainer.saveGameData.globalInventory.inventory[(int)EItemCategory.Maps].quantity[i] == 0)
                {
                    SetMenuItemSelectable(i + 1, false);
                }
                else
                {
                    SetMenuItemSelectable(i + 1, true);
                }
            }

            TransitionScreen.game.SetGamerPresenceMode((GamerPresenceMode)15);
            this.bAttemptToDisplayInfoPopup = true;
        }

        public override void ExitScreen()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GalleryScreen);
            TransitionScreen.game.SetGamerPresenceMode((GamerPresenceMode)46);
        }

        public void SongSelectMenuItem()
        {
            int selection = GetSelection();
            // Selection 0 stores -1 and selection 3 stores 2; the same value is saved in the save
            // data and passed to PlaySong.
            GameData.saveGameContainer.saveGameData.menuSong = (selection - 1);

            GameData.audioManager.PlaySong(GameData.saveGameContainer.saveGameData.menuSong);
        }

        public override void ScreenClosed()
        {
        }

        public void ModWidth(int value)
        {
            // The width is clamped after adding, so presses past either end leave it at 1 or 4;
            // for example, 4 plus 1 gives 4.
            freqWidth += value;

            if (freqWidth < 1)
            {
                freqWidth = 1;
            }

            if (freqWidth > 4)
            {
                freqWidth = 4;
            }
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            if (TransitionScreen.game.gameInput.MenuLeft == true)
            {
                ModWidth(-1);
            }

            if (TransitionScreen.game.gameInput.MenuRight == true)
            {
                ModWidth(1);
            }

            if (TransitionScreen.game.gameInput.MenuCancel == true)
            {
                ExitScreen();
            }
        }

        public void DrawSongInfo()
        {
            // Text starts at the horizontal centre of the target rectangle, 48 pixels below its
            // top, with one line per field.
            Vector2 info_pos = new Vector2(targetRect.X + (targetRect.Width / 2), targetRect.Y + 48);
            int index = GetSelection();
            Song song;
            // Index 0 picks the menu song and any other index picks levelSongs[index - 1], the
            // same song SongSelectMenuItem plays for that selection.
            if (index == 0)
            {
                song = GameData.audioManager.gameSongs.menuSong;
            }
            else
            {
                song = GameData.audioManager.gameSongs.levelSongs[index - 1];
            }

            SpriteFont font = TransitionScreen.mediumFont;
            TimeSpan length = song.Duration;
            string title = "Title: " + songTitle[index];
            string tempo = "Tempo: " + songTempo[index];
            // Seconds are padded to two digits, so a 185-second song reads 3:05.
            String lengthstr = "Length: " + length.Minutes + ":" + length.Seconds.ToString("00");

            // This method runs its own Begin/End pair because Draw ends its batch before calling
            // it.
            TransitionScreen.game.spriteBatch.Begin();

            TransitionScreen.game.spriteBatch.DrawString(font, title, info_pos, Color.White);
            info_pos.Y += font.LineSpacing;
            TransitionScreen.game.spriteBatch.DrawString(font, tempo, info_pos, Color.White);
            info_pos.Y += font.LineSpacing;
            TransitionScreen.game.spriteBatch.DrawString(font, lengthstr, info_pos, Color.White);

            TransitionScreen.game.spriteBatch.End();
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float screenAlpha = GetTransitionValue();

            SpriteFont font = TransitionScreen.smallFont;
            // Nothing is drawn while the screen is fully transitioned out.
            if (screenAlpha == 0)
            {
                return;
            }

            // The popup waits until the transition is complete, a value of exactly 1.
            if (screenAlpha == 1)
            {
                if (this.bAttemptToDisplayInfoPopup == true)
                {
                    GameData.DisplayInfoData(EInfoText.MusicPlayer);
                    this.bAttemptToDisplayInfoPopup = false;
                }
            }

            byte alpha = (byte)(255 * screenAlpha);

            Color drawColor = Color.White;
            drawColor.A = alpha;

            Vector2 drawPos = new Vector2(targetRect.X + 32, targetRect.Y + 48);

            int num = TransitionScreen.game.vizData.Frequencies.Count;
            VisualizationData vizData = TransitionScreen.game.vizData;

            TransitionScreen.game.spriteBatch.Begin();

            for (int i = 0; i < num; i++)
            {
                // Multiplying before dividing spreads the bars evenly: with 256 values and a width
                // of 992, bar 128 starts 496 pixels in.
                int rectX = vizRect.X + ((vizRect.Width * i) / vizData.Frequencies.Count);
                // Bars grow up from the bottom edge: a value of 0.5 in a 224-tall area gives a
                // 112-pixel bar whose top is 112 pixels below vizRect.Y.
                int rectY = vizRect.Y + (int)(vizRect.Height - (vizData.Frequencies[i] * vizRect.Height));

                int rectW = freqWidth;
                int rectH = (int)(vizData.Frequencies[i] * vizRect.Height);

                Color colorValue = Color.Green;

                Vector3 curColorValue = Vector3.Zero;
                // Values below 0.4 blend green to yellow and the rest blend yellow to red; on each
                // side mod runs from 0 to 1.
                float splitValue = 0.4f;
                // multValue is 1/0.6, about 1.667, which stretches the 0.4..1 range onto 0..1.
                float multValue = 1 / (1 - splitValue);

                if (vizData.Frequencies[i] < splitValue)
                {
                    // For example, 0.2 gives a mod of 0.5, halfway from green to yellow.
                    float mod = vizData.Frequencies[i] / splitValue;

                    curColorValue.X = MathHelper.Lerp(lowV3.X, midV3.X, mod);
                    curColorValue.Y = MathHelper.Lerp(lowV3.Y, midV3.Y, mod);
                    curColorValue.Z = MathHelper.Lerp(lowV3.Z, midV3.Z, mod);

                    colorValue = new Color(curColorValue);
                }
                else
                {
                    // For example, 0.7 gives (0.7 - 0.4) * 1.667 = 0.5, halfway from yellow to
                    // red.
                    float mod = (vizData.Frequencies[i] - splitValue) * multValue;

                    curColorValue.X = MathHelper.Lerp(midV3.X, highV3.X, mod);
                    curColorValue.Y = MathHelper.Lerp(midV3.Y, highV3.Y, mod);
                    curColorValue.Z = MathHelper.Lerp(midV3.Z, highV3.Z, mod);

                    colorValue = new Color(curColorValue);
                }

                // fadeTexture is stretched to the bar rectangle and tinted with the blended color.
                TransitionScreen.game.spriteBatch.Draw(TransitionScreen.fadeTexture, new Rectangle(rectX, rectY, rectW, rectH), colorValue);
            }

            TransitionScreen.game.spriteBatch.End();

            DrawSongInfo();
        }
    }
}
