/*
 * Holds three pieces of the arena game: a per-map and overall score record, a popup that sets the
 * saved difficulty, and a banner that fades award notices in and out. GameScores allocates one
 * MapScores per map type and pushes each result into both the overall statistics and the chosen
 * map's statistics. The difficulty popup writes the choice into the save data and the GameData
 * shortcuts, then refreshes the game menu's difficulty text and closes itself. The award banner
 * needs LoadContent before SetNotification, which measures against the loaded center texture;
 * after that, Update advances a timer that Draw turns into opacity and banner width.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.MotionGraphics;
using ObmeDor.Sunburn;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using StorageDevice = Microsoft.Xna.Framework.Storage.StorageDevice;

namespace ObmeDor.CMA
{
    ///////////////////////////////////// GameScores /////////////////////////////////////

    [Serializable]
    public class GameScores
    {
        //The overall stats - max of all maps combined
        public GameStatistics overallStats;

        //An array of MapScores, where index is the mapIndex
        public MapScores[] mapScores;

        // Ctor.
        public GameScores()
        {
            // One entry per map type, so valid map indexes run from 0 to EMaps.NumTypes minus one;
            // UpdateStats indexes this array directly, so any other index throws.
            int numMaps = (int)EMaps.NumTypes;

            //Allocate top-level structures
            overallStats = new GameStatistics();
            mapScores = new MapScores[numMaps];

            for (int i = 0; i < numMaps; i++)
            {
                // Every slot is filled here, so later code can index mapScores without null
                // checks.
                mapScores[i] = new MapScores();
            }
        }//ctor

        /// <summary>
        /// Passes the same three values to the overall record and to the record at mapIndex; how
        /// each value is merged is decided by GameStatistics.UpdateStats.
        /// </summary>
        public void UpdateStats(int mapIndex, float newLongestLifetime, int newBiggestChain, int newMaxWave)
        {
            //Update overal stats 
            overallStats.UpdateStats(newLongestLifetime, newBiggestChain, newMaxWave);

            //Update this map's stats
            mapScores[mapIndex].gameStats.UpdateStats(newLongestLifetime, newBiggestChain, newMaxWave);
        }

        /// <summary>
        /// Fills map index 0's score and time lists with fixed entries, adding one entry three
        /// times; whether each is kept depends on TryAddScore and TryAddTime.
        /// </summary>
        public void AddTestScores()
        {
            //Map 1 = index 0
            this.mapScores[0].playerScoreList.TryAddScore("Rowan", 88888888, 888888.9f);
            this.mapScores[0].playerScoreList.TryAddScore("Tilda", 1000, 200.0f);
            this.mapScores[0].playerScoreList.TryAddScore("WWWWWWWWWWWWWWW", 50, 20.0f);
            this.mapScores[0].playerScoreList.TryAddScore("WWWWWWWWWWWWWWW", 50, 20.0f);
            this.mapScores[0].playerScoreList.TryAddScore("WWWWWWWWWWWWWWW", 50, 20.0f);

            this.mapScores[0].playerTimeList.TryAddTime("Rowan", 88888888, 888888.9f);
            this.mapScores[0].playerTimeList.TryAddTime("Tilda", 1000, 200.0f);
            this.mapScores[0].playerTimeList.TryAddTime("WWWWWWWWWWWWWWW", 50, 20.0f);
            this.mapScores[0].playerTimeList.TryAddTime("WWWWWWWWWWWWWWW", 50, 20.0f);
            this.mapScores[0].playerTimeList.TryAddTime("WWWWWWWWWWWWWWW", 50, 20.0f);
        }
    }

    ///////////////////////////////////// DifficultyPopupMenu /////////////////////////////////////

    public class DifficultyPopupMenu : PopUpMenu
    {
        Vector2 infoPos;

        // ctor.
        public DifficultyPopupMenu()
            : base("DifficultyPopupMenu", "Select Difficulty") //NOTE: parent members can't be used in ctor, the InitMenu also can't be called yet, so put menu code in InitMenu
        {
            SetTargetRectCentered(500, 300);
            // Places the Insane description near the bottom of the popup, 16 pixels in from the
            // left edge: with targetRect Y 100, height 300 and a LineSpacing of 20, Y is 100 + 300
            // - 48 - 20 = 332. It reads targetRect, so it must come after SetTargetRectCentered.
            infoPos = new Vector2(targetRect.X + 16, targetRect.Y + targetRect.Height - 48 - TransitionScreen.smallFont.LineSpacing);
        }

        /// <summary>
        /// Items are added in the order Easy, Medium, Hard, Insane, and Reset and Draw cast
        /// EDifficultyLevels values straight to menu indexes, so this order must match the enum.
        /// </summary>
        public override void InitMenu()
        {
            AddMenuItem("Easy", EasyMenuItem);
            AddMenuItem("Medium", MediumMenuItem);
            AddMenuItem("Hard", HardMenuItem);
            AddMenuItem("Insane", InsaneMenuItem);
        }

        public override void Reset()
        {
            base.Reset();

            // Highlights the currently saved difficulty each time the popup opens.
            SetSelection((int)GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty);

            //Only show this option if the ObmeDor are free
            SetMenuItemSelectable((int)EDifficultyLevels.Insane, GameData.progressManager.overallProgress >= 95);
        }

        public override void ExitScreen()
        {
            // Refreshes the game menu's difficulty label before closing the popup, so the new
            // choice shows as soon as the popup is gone.
            GameMenu gameMenu = (GameMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.GameMenu);
            gameMenu.UpdateDifficultyText();

            TransitionScreen.game.screenSystem.ShowPopup(null);
        }

        /// <summary>
        /// Each difficulty handler sets three things together: the saved difficulty, the bInsane
        /// flag and difficultyInt; keep them consistent if a level changes.
        /// </summary>
        public void EasyMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty = EDifficultyLevels.Easy;
            GameData.shortcuts.bInsane = false;
            GameData.shortcuts.difficultyInt = 0;

            ExitScreen();
        }

        public void MediumMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty = EDifficultyLevels.Medium;
            GameData.shortcuts.bInsane = false;
            GameData.shortcuts.difficultyInt = 1;

            ExitScreen();
        }

        public void HardMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty = EDifficultyLevels.Hard;
            GameData.shortcuts.bInsane = false;
            GameData.shortcuts.difficultyInt = 2;

            ExitScreen();
        }

        public void InsaneMenuItem()
        {
            GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty = EDifficultyLevels.Insane;
            // Insane uses the same difficultyInt as Hard and is told apart only by bInsane, which
            // matches the description drawn for it.
            GameData.shortcuts.bInsane = true;
            GameData.shortcuts.difficultyInt = 2;

            ExitScreen();
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            // The extra description shows only while Insane is highlighted and the popup is not
            // fully transitioned out.
            if (GetSelection() == (int)EDifficultyLevels.Insane)
            {
                float transValue = GetTransitionValue();

                //Don't draw if fully hidden
                if (transValue == 0) return;

                TransitionScreen.game.spriteBatch.Begin();

                //Write text
                TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, "Same as HARD but NO EMP and NO QUICK-BUY!", infoPos, Color.White);

                TransitionScreen.game.spriteBatch.End();
            }
        }
    }

    ///////////////////////////////////// CMAAwardNotifier /////////////////////////////////////

    public class CMAAwardNotifier : AwardNotifier
    {
        //Times in seconds
        float fadeInTime = 0.5f;
        /// <summary>
        /// These are thresholds measured from SetNotification, not durations: fade in up to 0.5 s,
        /// hold until 2.5 s, fade out until 3.0 s.
        /// </summary>
        float displayTime = 2.5f;
        float fadeOutTime = 3.0f;

        //display
        bool bDisplay;
        string notificationText;

        float time;           //[0f, fadeOutTime]
        Vector2 drawPos;
        Vector2 textPos;      //Top-left of text
        Vector2 textSize;

        //How opaque to draw stuff (0 transparent, 1 opaque)
        float transitionValue;

        //How to draw
        SpriteFont notifyFont;
        Texture2D leftBox;
        Texture2D rightBox;
        Texture2D centerBox;

        public CMAAwardNotifier()
        {
            drawPos = new Vector2(0, 0);
            // The font is captured at construction, so TransitionScreen.smallFont must already be
            // loaded when this notifier is created.
            notifyFont = TransitionScreen.smallFont;
        }

        public override void LoadContent(GameEngine game)
        {
            leftBox = game.Content.Load<Texture2D>(@"textures/awards/notify/AwardConceptRebound3_left");
            rightBox = game.Content.Load<Texture2D>(@"textures/awards/notify/AwardConceptRebound3_right");
            centerBox = game.Content.Load<Texture2D>(@"textures/awards/notify/AwardConceptRebound3_center");
        }

        //Call to setup display
        public override void SetNotification(string text)
        {
            notificationText = text;
            bDisplay = true;
            time = 0;
            // The measured text size sets both the centered position and the width of the
            // stretched center box in Draw.
            textSize = notifyFont.MeasureString(text);
            Rectangle area = GameData.overlayRenderer.drawAreaRect;
            drawPos = Vector2.Zero;
            // Centers the text horizontally in the overlay draw area: with area X 0, width 1280
            // and text width 200, drawPos.X becomes 640 - 100 = 540.
            drawPos.X = area.X + area.Width / 2;
            drawPos.Y = area.Y + 32; //Need some gap from header - assumes we're drawing on non-title safe
            drawPos.X -= textSize.X / 2;

            textPos.X = drawPos.X;
            // Centers the text vertically on the center box, so centerBox must already be loaded
            // through LoadContent or this line throws.
            textPos.Y = drawPos.Y + centerBox.Height / 2 - textSize.Y / 2 - 4; //4 is fudge factor

            //Play sound
            GameData.audioManager.sfxMisc.sfxAwardNotify.Play(GameData.audioManager.menuVolume, 0, 0);
        }

        public override void Update(float timeSeconds)
        {
            if (bDisplay)
            {
                // time accumulates frame seconds and the branches pick the phase in order; once
                // time reaches fadeOutTime the banner stops drawing and transitionValue keeps its
                // last fade-out value until the next SetNotification.
                time += timeSeconds;

                //Check fade in
                if (time < fadeInTime)
                {
                    float delta = 1.0f - 0.0f;
                    // Linear fade in: at time 0.25, fadePercent is 0.25 / 0.5 = 0.5, so the banner
                    // is half opaque.
                    float fadePercent = time / fadeInTime;
                    transitionValue = 0 + (delta * fadePercent);
                }
                else if (time < displayTime) //Check display
                {
                    transitionValue = 1.0f;
                }
                else if (time < fadeOutTime)
                {
                    //Check fade out
                    float start = 1.0f;
                    float end = 0.0f;
                    // Fade-out progress: at time 2.75, percent is 0.25 and diff is 0.5, so
                    // fadePercent is 0.5 and transitionValue is 1 + (-1 * 0.5) = 0.5.
                    float percent = time - displayTime;

                    float diff = fadeOutTime - displayTime;

                    float fadePercent = percent / diff;

                    float delta = end - start;
                    transitionValue = start + (delta * fadePercent);
                }
                else
                {
                    //End! No more drawing!
                    bDisplay = false;
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (bDisplay)
            {
                //******* White with changeing alpha
                byte alpha = (byte)(255.0f * transitionValue); //transitionValue - A percentage, 0f being invisible, 1f being full solid
                Color textColor = Color.White;
                textColor.A = alpha; //this makes the text fade
                Vector2 pos = drawPos;
                pos.Y -= 4; //fudge factor

                spriteBatch.Begin();

                //If we're done with transition, draw center normal
                if (transitionValue == 1.0)
                {
                    // This branch runs only in the hold phase, when transitionValue is exactly 1:
                    // the left cap sits just left of drawPos, the center box stretches over the
                    // text width, and the right cap follows it.
                    pos.X -= leftBox.Width;
                    spriteBatch.Draw(leftBox, pos, textColor);
                    pos.X += leftBox.Width;

                    Rectangle r = new Rectangle((int)pos.X, (int)pos.Y, (int)textSize.X, centerBox.Height);
                    spriteBatch.Draw(centerBox, r, textColor);

                    pos.X += textSize.X;
                    spriteBatch.Draw(rightBox, pos, textColor);

                    //Write text
                    spriteBatch.DrawString(notifyFont, notificationText, textPos, textColor);
                }
                else //Draw with transition
                {
                    pos.X -= leftBox.Width;
                    spriteBatch.Draw(leftBox, pos, textColor);
                    pos.X += leftBox.Width;

                    // During fades the center box grows or shrinks with transitionValue, so a
                    // 200-pixel text at 0.5 gives a 100-pixel box and the right cap moves in with
                    // it; no text is drawn.
                    Rectangle r = new Rectangle((int)pos.X, (int)pos.Y, (int)(textSize.X * transitionValue), centerBox.Height);
                    spriteBatch.Draw(centerBox, r, textColor);

                    pos.X += r.Width;
                    spriteBatch.Draw(rightBox, pos, textColor);
                }

                spriteBatch.End();
            }//bDisplay
        }//Draw
    }
}
