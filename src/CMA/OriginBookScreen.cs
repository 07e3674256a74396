/*
 * Shows a picture book as thirteen two-page spreads. Menu left and right turn the spreads, select
 * toggles a subtitle overlay and cancel returns to the gallery. LoadContent fills slots 1 to 24 of
 * a 26-slot texture array and leaves slots 0 and 25 empty, so the first spread shows the front
 * cover alone on the right and the last spread shows the back cover alone on the left. Draw turns
 * pageIndex into a pair of slots. DrawSubtitle reads GameData.originTextData at the slot number
 * minus one, so slot 1 uses entry 0 and slot 24 uses entry 23.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using ObmeDor.Engine;
using ObmeDor.Core;

namespace ObmeDor.CMA
{
    public class OriginBookScreen : MenuScreen
    {
        /// <summary>
        /// Texture slots are addressed as pageIndex * 2 and pageIndex * 2 + 1; slots 0 and 25 stay
        /// null and Draw skips them.
        /// </summary>
        public Texture2D[] pages;
        /// <summary>
        /// Spread index, counted from zero.
        /// </summary>
        public int pageIndex;

        /// <summary>
        /// Top-left corners of the two pages; DrawSubtitle centers text in a 422 px column that
        /// starts at each of them.
        /// </summary>
        private Vector2 leftPagePos, rightPagePos;
        private Rectangle subtitleRect;
        /// <summary>
        /// Black at alpha 192 of 255, drawn over the pages to dim them behind the subtitle text.
        /// </summary>
        private Color subtitleRectColor;
        /// <summary>
        /// Flipped by the select input; Reset leaves it as it is.
        /// </summary>
        private bool bShowSubtitles;

        public OriginBookScreen()
        {
            this.SetTargetRectCentered(1024, 608);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.DPad, "Change Page  ");
            AddGamePadInstruction(EGamePadTextureID.A, "Toggle Subtitles  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
            this.leftPagePos = new Vector2(214, 100);
            this.rightPagePos = new Vector2(644, 100);

            // Matches the 24 textures that LoadContent loads, each of which bumps currLoadWeight
            // once; adding or removing a page means changing both.
            loadWeight = 24;

            // Copied from targetRect after the SetTargetRectCentered call, then inset 5 px on the
            // left and right, 37 px at the top and 48 px at the bottom (85 minus 37).
            subtitleRect = targetRect;
            subtitleRect.X += 5;
            subtitleRect.Y += 37;
            subtitleRect.Width -= 10;
            subtitleRect.Height -= 85;

            subtitleRectColor = Color.Black;
            subtitleRectColor.A = 192;
        }

        public override void Reset()
        {
            base.Reset();
            // Every entry starts at the front-cover spread.
            pageIndex = 0;
            UpdateTitle();
            TransitionScreen.game.SetGamerPresenceMode((GamerPresenceMode)19);
        }

        public void UpdateTitle()
        {
            // Shows pageIndex counted from one against a fixed total of 13, so spread 0 reads 1/13
            // and spread 12 reads 13/13.
            SetTitle("ObmeDor Origin (" + (pageIndex + 1) + "/13)");
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Twenty-six slots cover spreads 0 to 12, and slots 0 and 25 are never loaded.
            pages = new Texture2D[26];

            // Each load is followed by one currLoadWeight step, giving 24 steps in all to match
            // loadWeight.
            pages[1] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/cover_front_color");
            TransitionScreen.game.currLoadWeight++;
            pages[2] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/cover_front_interior_color");
            TransitionScreen.game.currLoadWeight++;

            pages[3] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_01");
            TransitionScreen.game.currLoadWeight++;
            pages[4] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_02");
            TransitionScreen.game.currLoadWeight++;
            pages[5] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_03");
            TransitionScreen.game.currLoadWeight++;
            pages[6] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_04");
            TransitionScreen.game.currLoadWeight++;
            pages[7] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_05");
            TransitionScreen.game.currLoadWeight++;
            pages[8] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_06");
            TransitionScreen.game.currLoadWeight++;
            pages[9] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_07");
            TransitionScreen.game.currLoadWeight++;
            pages[10] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_08");
            TransitionScreen.game.currLoadWeight++;
            pages[11] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_09");
            TransitionScreen.game.currLoadWeight++;
            pages[12] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_10");
            TransitionScreen.game.currLoadWeight++;
            pages[13] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_11");
            TransitionScreen.game.currLoadWeight++;
            pages[14] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_12");
            TransitionScreen.game.currLoadWeight++;
            pages[15] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_13");
            TransitionScreen.game.currLoadWeight++;
            pages[16] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_14");
            TransitionScreen.game.currLoadWeight++;
            pages[17] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_15");
            TransitionScreen.game.currLoadWeight++;
            pages[18] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_16");
            TransitionScreen.game.currLoadWeight++;
            pages[19] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_17");
            TransitionScreen.game.currLoadWeight++;
            pages[20] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_18");
            TransitionScreen.game.currLoadWeight++;
            pages[21] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_19");
            TransitionScreen.game.currLoadWeight++;
            pages[22] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/page_20");
            TransitionScreen.game.currLoadWeight++;

            // Slot 23 pairs with page_20 on spread 11, and slot 24 stands alone on the left of
            // spread 12.
            pages[23] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/cover_back_interior_color");
            TransitionScreen.game.currLoadWeight++;
            pages[24] = TransitionScreen.game.Content.Load<Texture2D>("textures/origin_book/cover_back_color");
            TransitionScreen.game.currLoadWeight++;
        }

        public void ExitScreen()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GalleryScreen);
            TransitionScreen.game.SetGamerPresenceMode((GamerPresenceMode)46);
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            // Both directions can fire in the same frame and are handled left first; each change
            // refreshes the title and plays the page sound on its own.
            if (TransitionScreen.game.gameInput.MenuLeft && pageIndex > 0)
            {
                this.pageIndex--;
                UpdateTitle();
                GameData.audioManager.sfxMisc.sfxPageFlipAlt.Play(GameData.audioManager.menuVolume, 0f, 0f);
            }

            // The upper bound of 12 keeps rightPageIndex at most 25, which is inside the 26-slot
            // array.
            if (TransitionScreen.game.gameInput.MenuRight && pageIndex < 12)
            {
                this.pageIndex++;
                UpdateTitle();
                GameData.audioManager.sfxMisc.sfxPageFlipAlt.Play(GameData.audioManager.menuVolume, 0f, 0f);
            }

            if (TransitionScreen.game.gameInput.MenuSelect)
            {
                bShowSubtitles = !bShowSubtitles;
            }

            // Cancel is checked last, after any page turn or toggle in the same frame has been
            // applied.
            if (TransitionScreen.game.gameInput.MenuCancel)
            {
                ExitScreen();
            }
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float transitionValue = GetTransitionValue();
            // While the transition value is zero, this screen draws nothing beyond what base.Draw
            // did.
            if (transitionValue == 0.0f)
                return;

            // Alpha follows the transition; for 0.5 the product 127.5 is cut to 127.
            byte drawValue = (byte)(255 * transitionValue);
            Color drawColor = Color.White;
            drawColor.A = drawValue;

            // Spread 3, for example, gives slots 6 and 7 (page_04 and page_05), whose subtitles
            // come from originTextData entries 5 and 6.
            int leftPageIndex = this.pageIndex * 2;
            int rightPageIndex = leftPageIndex + 1;

            TransitionScreen.game.spriteBatch.Begin();

            // The null check skips the empty cover-side slots; without it, slot 0 would also make
            // DrawSubtitle index originTextData at -1.
            if (pages[leftPageIndex] != null)
            {
                TransitionScreen.game.spriteBatch.Draw(pages[leftPageIndex], leftPagePos, drawColor);
                if (bShowSubtitles)
                {
                    DrawSubtitle(leftPageIndex - 1, leftPagePos);
                }
            }

            if (pages[rightPageIndex] != null)
            {
                TransitionScreen.game.spriteBatch.Draw(pages[rightPageIndex], rightPagePos, drawColor);
                if (bShowSubtitles)
                {
                    DrawSubtitle(rightPageIndex - 1, rightPagePos);
                }
            }

            // The dimming rectangle goes over both pages, and the subtitles are drawn again after
            // it so that they sit on top of the dimmed art.
            if (bShowSubtitles)
            {
                TransitionScreen.game.spriteBatch.Draw(TransitionScreen.fadeTexture, subtitleRect, subtitleRectColor);
                if (pages[leftPageIndex] != null)
                {
                    DrawSubtitle(leftPageIndex - 1, leftPagePos);
                }

                if (pages[rightPageIndex] != null)
                {
                    DrawSubtitle(rightPageIndex - 1, rightPagePos);
                }
            }

            TransitionScreen.game.spriteBatch.End();
        }

        public void DrawSubtitle(int page, Vector2 drawPos)
        {
            // The page argument is a slot number minus one, so for loaded slots it runs from 0 to
            // 23.
            InfoTextData origin = GameData.originTextData[page];
            Vector2 newDrawPos = drawPos, shadowPos;
            Vector2 stringSize;

            SpriteFont font = TransitionScreen.mediumFont;

            for (int i = 0; i < origin.stringList.Count; i++)
            {
                newDrawPos.X = drawPos.X;

                stringSize = font.MeasureString(origin.stringList[i]);
                newDrawPos.X += (422 - stringSize.X) / 2;
                shadowPos = newDrawPos;
                // The black copy, 1 px down and right, is drawn first so the white text lands on
                // top of its shadow.
                shadowPos.X += 1f; shadowPos.Y += 1f;

                TransitionScreen.game.spriteBatch.DrawString(font, origin.stringList[i], shadowPos, Color.Black);
                TransitionScreen.game.spriteBatch.DrawString(font, origin.stringList[i], newDrawPos, Color.White);
                // Lines stack downward from drawPos.Y by the font's line spacing.
                newDrawPos.Y += font.LineSpacing;
            }
        }
    }
}
