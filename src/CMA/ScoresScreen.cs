/*
 * Shows saved high scores per map: map names on the left and, in a framed panel, one of three
 * categories for the selected map, which are top funds, top times or statistics. Update reads B or
 * Back and the shoulder buttons per connected pad, then the shared menu directions. Up and down
 * move the map; left and right change category only in frames without a vertical move, and a sound
 * plays when either changes. Draw reads the save data for the current map, and leaving clears the
 * new-record marks on every map.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;
using ObmeDor.CMA;


namespace ObmeDor.CMA
{
    public class ScoresScreen : MenuScreen
    {
        /// <summary>
        /// Highest category index, not a count: categories run 0 to 2 and line up with
        /// categoryNames.
        /// </summary>
        const int categoryMax = 2;
        string[] categoryNames = { "Top Funds", "Top Time", "Statistics"};

        int selection;
        /// <summary>
        /// Chooses what the panel shows: 0 is the funds list, 1 is the time list, anything else is
        /// statistics.
        /// </summary>
        int category;

        string[] scoreLabels = { "RANK", "NAME", "FUNDS", "TIME" };
        Rectangle bigRect;

        NineSliceRect mapScoresRect;
        Vector2 nameCenterLoc;

        /// <summary>
        /// Header columns share the x and y of scorePositions; DrawScores puts the rows 40 pixels
        /// below them.
        /// </summary>
        Vector2[] labelPositions;
        Vector2[] scorePositions;

        /// <summary>
        /// Seconds since Reset, driving the pulse of new records in DrawScores.
        /// </summary>
        float time;

        Vector2 lifeTimeFunds;
        /// <summary>
        /// Built in Reset, so the total shown is the one in the save data when the screen was
        /// reset.
        /// </summary>
        string moneyString;

        public ScoresScreen()
        {
            selection = 0;
            category = 0;

            SetTitle("Scores");

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.DPad, "Navigate  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
        }

        public override void Initialize()
        {
            
        }

        public override void LoadContent()
        {
            // The panel spans x 332 to 1134 and y 168 to 594; its centre x is 332 + 401 = 733.
            int offX = 332;
            int offY = 168;
            bigRect = new Rectangle(offX, offY, 802, 426);
            
            mapScoresRect = new NineSliceRect(TextureManager.playerRectSource, bigRect);

            nameCenterLoc = new Vector2(bigRect.Center.X, bigRect.Top + 32);

            scorePositions = new Vector2[4];
            // Columns sit at x 348, 432, 744 and 922 for rank, name, funds and time, all at y 176.
            scorePositions[0] = new Vector2(bigRect.X + 16, bigRect.Y + 8);
            scorePositions[1] = new Vector2(bigRect.X + 100, bigRect.Y + 8);
            scorePositions[2] = new Vector2(bigRect.X + 412, bigRect.Y + 8);
            scorePositions[3] = new Vector2(bigRect.X + 590, bigRect.Y + 8);

            labelPositions = new Vector2[4];
            labelPositions[0] = scorePositions[0];
            labelPositions[1] = scorePositions[1];
            labelPositions[2] = scorePositions[2];
            labelPositions[3] = scorePositions[3];

            // x is 332 + 401 - 32 = 701; y follows targetRect and the small title offset of the
            // base menu.
            lifeTimeFunds = new Vector2(bigRect.X + (bigRect.Width / 2) - 32, targetRect.Y + MenuScreen.titleSmallFontOffsetY + 48);
        }

        public override void Reset()
        {
            time = 0;

            moneyString = "LIFETIME EARNINGS: $" + GameData.overlayRenderer.ConvertScoreToString(GameData.saveGameContainer.saveGameData.totalScore);
            
            base.Reset();
        }

        /// <summary>
        /// Moves the map selection by direction and clamps it to 0..count-1 with no wrap; with five
        /// maps, down at 4 gives 5, which is pulled back to 4.
        /// </summary>
        void UpdateSelection(int direction)
        {
            int count = (int)EMaps.NumTypes;
            selection += direction;
            if (selection < 0)
            {
                selection = 0;
            }
            if (selection >= count - 1)
            {
                selection = count - 1;
            }
        }

        /// <summary>
        /// Steps up one category and stops at categoryMax rather than wrapping.
        /// </summary>
        void CategoryNext()
        {
            ++category;
            if (category > categoryMax)
            {
                category = categoryMax;
            }
        }
        void CategoryPrev()
        {
            --category;
            if (category < 0)
            {
                category = 0;
            }
        }

        /// <summary>
        /// ClearNew runs on both the funds and the time lists of every map before leaving;
        /// DrawScores pulses the rows whose bNew is set.
        /// </summary>
        void PrevScreen()
        {
            for (int i = 0; i < (int)EMaps.NumTypes; ++i)
            {
                GameData.saveGameContainer.saveGameData.gameScores.mapScores[i].playerScoreList.ClearNew();
                GameData.saveGameContainer.saveGameData.gameScores.mapScores[i].playerTimeList.ClearNew();
            }
            if (TransitionScreen.game.bUseMenu)
            {
                TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
                return;
            }

            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);

        }

        public override void Update(float totalSeconds)
        {
            bool bMovedSelection = false;
            base.Update(totalSeconds);

            time += totalSeconds;

            // The values from before input are kept so one sound plays per frame, however many
            // inputs changed them.
            int startSelect = selection;
            int startCategory = category;
            for (int i = 0; i < GameInput.MaxInputs; ++i)
            {
                GamePadState gamePadState = TransitionScreen.game.gameInput.currentGamePadState[i];

                GamePadState previousGamePadState = TransitionScreen.game.gameInput.previousGamePadState[i];

                if (gamePadState.IsConnected)
                {
                    if (gamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.B == ButtonState.Released)
                        {
                            // Returning right after PrevScreen skips the remaining input and the
                            // sound.
                            PrevScreen();
                            return;
                        }
                    }
                    if (gamePadState.Buttons.Back == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.Back == ButtonState.Released)
                        {
                            PrevScreen();
                            return;
                        }
                    }

                    // Shoulders are read per pad, so two pads pressing in one frame step the
                    // category twice, still clamped.
                    if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.RightShoulder == ButtonState.Released)
                        {
                            CategoryNext();
                        }
                    }
                    if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        if (previousGamePadState.Buttons.LeftShoulder == ButtonState.Released)
                        {
                            CategoryPrev();
                        }
                    }

                }
            }

            if (TransitionScreen.game.gameInput.MenuDown)
            {
                UpdateSelection(1);
                bMovedSelection = true;
            }
            if (TransitionScreen.game.gameInput.MenuUp)
            {
                UpdateSelection(-1);
                bMovedSelection = true;
            }
            // Horizontal input counts only in frames with no vertical move, so a diagonal changes
            // just the map.
            if (!bMovedSelection)
            {

                if (TransitionScreen.game.gameInput.MenuRight)
                {
                    CategoryNext();
                }
                if (TransitionScreen.game.gameInput.MenuLeft)
                {
                    CategoryPrev();
                }
            }

            if (startSelect != selection || startCategory != category)
            {
                TransitionScreen.game.audioManager.PlayMenuSelectionChange();
            }
        }

        public override void Draw(float totalSeconds)
        {
            
            base.Draw(totalSeconds);

            // When the transition value is zero, nothing beyond base.Draw is drawn.
            float alpha = GetTransitionValue();

            if (alpha == 0.0f)
            {
                return;
            }

            int frontY = 120;
            Color color = Color.White;
            Vector2 drawPosition = new Vector2(targetRect.X + 32, frontY);

            // Deferred sorting draws in call order, so the panel frame goes down first and the
            // text lands on top; SaveState restores device state on End.
            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, mapScoresRect, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);

            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont, "MAPS", drawPosition, color);
            drawPosition.Y += 40;

            string s;

            int numMaps = (int)EMaps.NumTypes;
            Color labelColor = Color.White;

            // Map names come from the store's Maps category, so that category must hold
            // at least five items, in the same order as mapScores.
            for (int x = 0; x < numMaps; ++x)
            {
                // The selected map is yellow and the others are gray; selection indexes maps in
                // the same order as mapScores.
                if (selection == x)
                {
                    labelColor = Color.Yellow;
                }
                else
                {
                    labelColor = Color.Gray;
                }

                s = GameData.storeItemManager.category[(int)EItemCategory.Maps].items[x].name;
                TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont, s, drawPosition, labelColor);
                drawPosition.Y += TransitionScreen.mediumFont.LineSpacing;
            }

            // Categories
            drawPosition = new Vector2((bigRect.X + 8), frontY);
            labelColor = Color.White;
            // Category tabs run left to right from the panel's x + 8; the current one uses the
            // medium font in yellow, the others the small font in gray.
            SpriteFont useFont = TransitionScreen.defaultFont;
            for (int i = 0; i <= categoryMax; ++i)
            {
                if (category == i)
                {
                    labelColor = Color.Yellow;
                    useFont = TransitionScreen.mediumFont; 
                }
                else
                {
                    labelColor = Color.Gray;
                    useFont = TransitionScreen.smallFont; 
                }
                Vector2 size = useFont.MeasureString(categoryNames[i]);
                TransitionScreen.game.spriteBatch.DrawString(useFont, categoryNames[i], drawPosition, labelColor);

                // Each tab starts 16 pixels past the measured width of the one before, so fonts of
                // different sizes do not overlap.
                drawPosition.X += size.X + 16;
            }

            if (category == 0)
            {
                // UpdateSelection keeps selection within 0..NumTypes-1, which holds this index
                // into mapScores inside the array.
                DrawScores(Vector2.Zero, GameData.saveGameContainer.saveGameData.gameScores.mapScores[selection].playerScoreList, color);
            }
            else if (category == 1)
            {
                DrawScores(Vector2.Zero, GameData.saveGameContainer.saveGameData.gameScores.mapScores[selection].playerTimeList, color);
            }
            else
            {
                SpriteFont statFont = TransitionScreen.mediumFont;
                int statSpacing = statFont.LineSpacing;

                // Map stats start at the rank column; DrawStats returns the point below its last
                // line, where the overall block begins after shifting right.
                drawPosition = scorePositions[0];
                TransitionScreen.game.spriteBatch.DrawString(statFont, "MAP STATS:", drawPosition, Color.Black); drawPosition.Y += statSpacing;

                drawPosition = DrawStats(statFont, statSpacing, drawPosition, GameData.saveGameContainer.saveGameData.gameScores.mapScores[selection].gameStats, color);
                
                // Shifts right by 401 - 64 = 337 pixels into the panel's second half, keeping the
                // y below the map stats.
                drawPosition.X += (bigRect.Width / 2) - 64;
                TransitionScreen.game.spriteBatch.DrawString(statFont, "OVERALL STATS:", drawPosition, Color.Black); drawPosition.Y += statSpacing;
                DrawStats(statFont, statSpacing, drawPosition, GameData.saveGameContainer.saveGameData.gameScores.overallStats, color);
            }

            // alpha is passed as the scale, so the earnings line shrinks and grows with the
            // transition rather than fading.
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont,
                moneyString, lifeTimeFunds, Color.White,
                        0.0f,
                        Vector2.Zero,
                        alpha,
                        SpriteEffects.None,
                        0);


            TransitionScreen.game.spriteBatch.End();
        }

        /// <summary>
        /// Draws the four column headers in black, then one row per score with rank, name, funds
        /// and time.
        /// </summary>
        void DrawScores(Vector2 location, ScoreList scoreList, Color color)
        {
            SpriteFont labelFont = TransitionScreen.mediumFont;
            for (int i = 0; i < 4; ++i)
            {
                TransitionScreen.game.spriteBatch.DrawString(labelFont, scoreLabels[i], labelPositions[i], Color.Black);
            }

            SpriteFont font = TransitionScreen.mediumFont;
            int listSize = scoreList.GetListSize();
            Vector2 scorePos = Vector2.Zero;

            Color usecolor = color;
            // Pulse alpha is |sin(4t)| times 255, repeating every quarter pi seconds, about 0.79
            // s; at t = 0.125 s, sin 0.5 is about 0.48, giving 122.
            byte newFadeAlpha = (byte)(Math.Abs(Math.Sin(time * 4)) * (double)255);
            for (int i = 0; i < listSize; ++i)
            {
                PlayerScore score = scoreList.GetScore(i);

                // If the record is new, animate it
                usecolor = color;
                if (score.bNew == true)
                {
                    usecolor.A = newFadeAlpha;
                }

                scorePos = scorePositions[0];
                // Rows start 40 below the header line and are spaced LineSpacing - 4 apart; with a
                // spacing of 30, row index 2 sits at 176 + 52 + 40 = 268.
                scorePos.Y += (i * (font.LineSpacing - 4)) + 40;

                TransitionScreen.game.spriteBatch.DrawString(font, (i + 1).ToString(), scorePos, usecolor);

                scorePos.X = scorePositions[1].X;
                TransitionScreen.game.spriteBatch.DrawString(font, score.name, scorePos, usecolor);

                scorePos.X = scorePositions[2].X;
                TransitionScreen.game.spriteBatch.DrawString(font, GameData.overlayRenderer.ConvertScoreToString(score.score), scorePos, usecolor);

                scorePos.X = scorePositions[3].X;
                TransitionScreen.game.spriteBatch.DrawString(font, GameData.overlayRenderer.ConvertTimeToStringShort(score.time), scorePos, usecolor);
            }
        }

        /// <summary>
        /// Writes four stat lines one statSpacing apart and returns the position below the last, Y
        /// + 4 * statSpacing.
        /// </summary>
        Vector2 DrawStats(SpriteFont useFont, int statSpacing, Vector2 location, GameStatistics stats, Color color)
        {
            Vector2 drawPosition = location;
            TransitionScreen.game.spriteBatch.DrawString(useFont, "Time Played: " + GameData.overlayRenderer.ConvertTimeToStringShort(stats.timePlayed), drawPosition, color); drawPosition.Y += statSpacing;
            TransitionScreen.game.spriteBatch.DrawString(useFont, "Longest Lifetime: " + GameData.overlayRenderer.ConvertTimeToStringShort(stats.longestLifetime), drawPosition, color); drawPosition.Y += statSpacing;
            TransitionScreen.game.spriteBatch.DrawString(useFont, "Longest Streak: " + stats.biggestChain, drawPosition, color); drawPosition.Y += statSpacing;
            TransitionScreen.game.spriteBatch.DrawString(useFont, "Max Wave: " + stats.maxWave, drawPosition, color); drawPosition.Y += statSpacing;
         
            return drawPosition;
        }
    }
}
