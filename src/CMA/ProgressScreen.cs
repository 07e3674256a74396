/*
 * ScoreList keeps up to ten PlayerScore entries in ranked order, inserting by score or by time and
 * flagging each insert as new until ClearNew runs. ProgressScreen draws store purchase progress
 * for each item category, award progress and an overall total from the progress manager. It shows
 * an info popup on the first fully visible frame after each Reset. Pressing B or Back on any
 * connected pad clears the new flags on every map's score and time lists and returns to the main
 * quick menu.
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
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    [Serializable]
    public class ScoreList
    {
        /// <summary>
        /// Fixed capacity; an insert that ranks below every entry of a full list is dropped.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        const int listMaxSize = 10;

        /// <summary>
        /// Count of filled slots, from 0 to listMaxSize; slots at or beyond it hold blank entries.
        /// </summary>
        public int size;
        public PlayerScore[] scoreArray;

        public ScoreList()
        {
            // Every slot is filled up front, so GetScore never returns null for indices 0 to 9.
            scoreArray = new PlayerScore[listMaxSize];
            size = 0;

            for (int i = 0; i < listMaxSize; i++)
            {
                scoreArray[i] = new PlayerScore();
            }
        }

        public void ClearNew()
        {
            // Only filled slots are touched.
            for (int i = 0; i < size; i++)
            {
                scoreArray[i].bNew = false;
            }
        }

        public void TryAddScore(string name, int score, float time)
        {
            // Finds the first slot whose score is lower than the new one, so ties rank after
            // existing entries. With scores 90, 70, 50, a new 70 stops at i = 2 and lands between
            // 70 and 50.
            int i = 0;
            for (i = 0; i < size; i++)
            {
                PlayerScore s = scoreArray[i];
                if (score > s.score)
                {
                    break;
                }
            }

            // i reaches listMaxSize only when the list is full and no entry is beaten; in that
            // case nothing is added.
            if (i < ScoreList.listMaxSize)
            {
                AddAtIndex(i, name, score, time);
            }
        }

        public void TryAddTime(string name, int score, float time)
        {
            // Same ranking as TryAddScore, but by time, with larger times first.
            int i = 0;
            for (i = 0; i < size; i++)
            {
                PlayerScore s = scoreArray[i];
                if (time > s.time)
                {
                    break;
                }
            }

            if (i < ScoreList.listMaxSize)
            {
                AddAtIndex(i, name, score, time);
            }
        }

        public void AddAtIndex(int index, string name, int score, float time)
        {
            // Once the list is full, size stays at 10 and the shift below pushes the last entry
            // out.
            if (size < listMaxSize)
            {
                size++;
            }

            // Copies fields down one slot, working from the end toward index, to free that slot.
            // For example, with a full list and index 3, slots 9..4 take the values of 8..3 and
            // the old slot 9 is lost.
            for (int i = size - 1; i > index; i--)
            {
                PlayerScore s = scoreArray[i];
                PlayerScore n = scoreArray[i - 1];

                s.name = n.name;
                s.score = n.score;
                s.time = n.time;
                s.bNew = n.bNew;
            }

            PlayerScore s0 = scoreArray[index];
            s0.name = name;
            s0.score = score;
            s0.time = time;
            // The inserted entry stays flagged as new until ClearNew runs.
            s0.bNew = true;

        }

        public int GetListSize()
        {
            return size;
        }

        public PlayerScore GetScore(int index)
        {
            // Not checked against size: indices from size to 9 return blank entries from the
            // constructor.
            return scoreArray[index];
        }
    }


    public class ProgressScreen : MenuScreen
    {
        /// <summary>
        /// Top-left of the first text line, kept in step with the target rectangle by
        /// SetTargetRect.
        /// </summary>
        private Vector2 startDrawPos;

        private NineSliceRect backRoundRect;

        private bool bAttemptToDisplayInfoPopup;

        public ProgressScreen()
        {
            this.SetTitle("Progress");
            this.SetTargetRectCentered(512, 592);

            this.ResetGamePadInstruction();
            this.AddGamePadInstruction(EGamePadTextureID.B, "Back");
        }

        public override void LoadContent()
        {
            // Built from targetRect, which the constructor's SetTargetRectCentered has already
            // set.
            Rectangle backRect = new Rectangle(this.targetRect.X + 16, this.targetRect.Y + 48, 450, 420);
            backRoundRect = new NineSliceRect(TextureManager.playerRectSource, backRect);

            base.LoadContent();

            this.SetFont(ObmeDor.Engine.TransitionScreen.mediumFont);
        }

        public override void Initialize()
        {
        }

        public override void SetTargetRect(Rectangle newTargetRect)
        {
            base.SetTargetRect(newTargetRect);

            // Text starts 32 pixels in and 56 down from the top-left of the new rectangle.
            this.startDrawPos = new Vector2(newTargetRect.X + 32, newTargetRect.Y + 56);
        }

		public override void Reset()
		{
			base.Reset();

            // Lets Draw show the progress info popup again on this visit.
            this.bAttemptToDisplayInfoPopup = true;
		}

        private void PrevScreen()
        {
            // Clears the new flags in both lists for every map before leaving, so new-entry marks
            // last only until this screen is exited.
            for (int i = 0; i < (int)EMaps.NumTypes; i++)
            {
                GameData.saveGameContainer.saveGameData.gameScores.mapScores[i].playerScoreList.ClearNew();
                GameData.saveGameContainer.saveGameData.gameScores.mapScores[i].playerTimeList.ClearNew();
            }

            if (TransitionScreen.game.bUseMenu == true)
            {
                TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
            }
            else
            {
                TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
            }
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            for (int i = 0; i < GameInput.MaxInputs; i++)
            {
                GamePadState currentState = TransitionScreen.game.gameInput.currentGamePadState[i];
                GamePadState previousState = TransitionScreen.game.gameInput.previousGamePadState[i];

                if (currentState.IsConnected)
                {
                    // Acts on the press edge only (pressed now, released last frame), so holding B
                    // triggers once.
                    if (currentState.Buttons.B == ButtonState.Pressed && previousState.Buttons.B == ButtonState.Released)
                    {
                        PrevScreen();
                        // break stops another pad from calling PrevScreen again in the same frame.
                        break;
                    }

                    if (currentState.Buttons.Back == ButtonState.Pressed)
                    {
                        if (previousState.Buttons.Back == ButtonState.Released)
                        {
                            PrevScreen();
                            break;
                        }
                    }
                }
            }
        }

        public override void Draw(float totalSeconds)
        {
            int deltaY = 50;

            base.Draw(totalSeconds);

            float transitionValue = GetTransitionValue();
            if (transitionValue == 0)
            {
                return;
            }

            if (transitionValue == 1)
            {
                if (this.bAttemptToDisplayInfoPopup == true)
                {
                    GameData.DisplayInfoData(EInfoText.Progress);
                    this.bAttemptToDisplayInfoPopup = false;
                }
            }

            Vector2 printPos = this.startDrawPos;
            Color printColor = Color.White;

            TransitionScreen.game.spriteBatch.Begin();
            TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, backRoundRect, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);

            // One line per inventory category, using the first dimension of the inventory array as
            // the category count; the storeItemManager and progressManager arrays are indexed the
            // same way.
            for (int i = 0; i < GameData.saveGameContainer.saveGameData.globalInventory.inventory.GetLength(0); i++)
            {
                string str = GameData.storeItemManager.category[i].name + "(" + GameData.progressManager.storePurchases[i] + "/" + GameData.progressManager.storeMax[i] + ") - " + GameData.progressManager.storeProgress[i] + "%";
                // Scale follows the transition value, so the text grows from nothing to full size
                // as the screen comes in.
                TransitionScreen.game.spriteBatch.DrawString(this.font, str, printPos, printColor, 0, Vector2.Zero, transitionValue, SpriteEffects.None, 0);

                printPos.Y += deltaY;
            }

            string strAwards = "Awards" + "(" + GameData.progressManager.awardOwned + "/" + GameData.progressManager.awardMax + ") - " + GameData.progressManager.awardProgress + "%";
            TransitionScreen.game.spriteBatch.DrawString(this.font, strAwards, printPos, printColor, 0, Vector2.Zero, transitionValue, SpriteEffects.None, 0);
            printPos.Y += deltaY;

            // An extra 16 pixels set the overall total apart; it is drawn in the large font.
            printPos.Y += 16;

            string strOverall = "OVERALL: " + "(" + GameData.progressManager.overallItems + "/" + GameData.progressManager.overallMax + ") - " + GameData.progressManager.overallProgress + "%";
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.largeFont, strOverall, printPos, printColor, 0, Vector2.Zero, transitionValue, SpriteEffects.None, 0);


            TransitionScreen.game.spriteBatch.End();
        }
    }
}
