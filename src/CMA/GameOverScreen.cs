/*
 * Shows the results of an arena game and lets any connected gamepad retry (A) or return to the
 * game menu (B). Reset plays the menu song, clears the per-player and per-team arrays and calls
 * CalculateWinnners. That method reads the players from the arena game screen, offers their
 * results to the map's score and time lists and updates map stats. It then works out winning teams
 * and per-player model scales, and flags players whose entries were newly added to those lists.
 * Draw renders each active, played player's model spinning in 3D, then a sprite pass with a panel
 * and the text from DrawText per player, plus the total funds; Draw, DrawText and Update rely on
 * the fields filled in by Reset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.Engine;

using ObmeDor.CMA.GameObjects;


namespace ObmeDor.CMA
{
    public class GameOverScreen : MenuScreen
    {
        /// <summary>
        /// Grows by the elapsed seconds each Update and is used directly as the models' Y rotation
        /// in Draw.
        /// </summary>
        float mouseRotation;
        static float baseScale = 1.0f;
        static float adjustScale = 1.0f;
        /// <summary>
        /// Per-player model scale, baseScale + adjustScale * score / topScore. With both constants
        /// at 1.0, a player on 100 when topScore is 400 gets 1.25 and the top scorer gets 2.0; when
        /// topScore stays 0 every entry keeps the 2.0 set in Reset.
        /// </summary>
        float[] mouseScale;

        /// <summary>
        /// Summary values computed by CalculateWinnners and read by Draw and DrawText for
        /// highlighting and layout.
        /// </summary>
        int topScore;
        int numPlayed;
        int numTeams;
        float topLifetime;
        int topKillingStreak;

        /// <summary>
        /// Set when a player's result appears as a newly added entry in the map's score list or
        /// time list respectively.
        /// </summary>
        public bool[] bHighScore;
        public bool[] bHighTime;

        /// <summary>
        /// In games with more than one team, marks every team whose total equals the highest total,
        /// so a tie marks several teams.
        /// </summary>
        public bool[] bTeamWon;
        public bool[] bTeamPlayed;
        public int[] teamScore;

        Vector2 moneyPos;

        public GameOverScreen()
        {
            mouseScale = new float[Gameplay.MaxPlayers];
            bHighScore = new bool[Gameplay.MaxPlayers];
            bHighTime = new bool[Gameplay.MaxPlayers];
            bTeamWon = new bool[PlayerMouse.MaxTeams];
            bTeamPlayed = new bool[PlayerMouse.MaxTeams];
            teamScore = new int[PlayerMouse.MaxTeams];

            SetTargetRectCentered(1056, 576);
            SetTitle("Game Results");

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Retry  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Menu");
        }

        public override void Initialize()
        {
        }

        public override void LoadContent()
        {
            moneyPos = new Vector2(
                (float)(targetRect.X + (targetRect.Width / 2)),
                (float)(targetRect.Y + titleSmallFontOffsetY));
        }

        public override void Reset()
        {
            GameData.audioManager.PlaySong(
                GameData.saveGameContainer.saveGameData.menuSong);

            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)GameData.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);

            // Clears the first four entries of each per-player and per-team array. teamScore must
            // start at zero because CalculateWinnners adds into it.
            for (int i = 0; i < 4; ++i)
            {
                bHighScore[i] = false;
                bHighTime[i] = false;
                bTeamWon[i] = false;
                bTeamPlayed[i] = false;
                teamScore[i] = 0;
                mouseScale[i] = baseScale + adjustScale;
            }

            CalculateWinnners();

            // With the bInfiniteAmmo shortcut on, scores are not added to the save and no save is
            // requested, although CalculateWinnners has already offered results to the map lists
            // in the save data.
            if (!GameData.shortcuts.bInfiniteAmmo)
            {
                for (int i = 0; i < Gameplay.MaxPlayers; ++i)
                {
                    if (arenaGameScreen.players[i].bPlayed)
                    {
                        GameData.saveGameContainer.saveGameData.AddToScore(arenaGameScreen.players[i].score);
                    }
                }

                TransitionScreen.game.RequestSaveGame();
            }

            mouseRotation = 0.0f;
            base.Reset();
            // myTime drives the highlight pulse in DrawText, so zeroing it restarts the pulse from
            // dark.
            myTime = 0.0f;

            TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.GameOver);
        }

        private void CalculateWinnners()
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)GameData.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;

            topScore = 0;
            numPlayed = 0;
            topLifetime = 0.0f;
            topKillingStreak = 0;
            numTeams = 0;
            for (int i = 0; i < Gameplay.MaxPlayers; ++i)
            {
                PlayerMouse player = arenaGameScreen.players[i];
                // Vibration is reset for every player, including those that did not play, before
                // the bPlayed check skips them.
                player.vibration.Reset();

                if (!player.bPlayed)
                {
                    continue;
                }

                // topScore starts at 0, so only positive scores can raise it; if no player scored
                // above 0 it stays 0, which disables the scale and rotation highlights.
                if (player.score > 0 && player.score > topScore)
                {
                    topScore = player.score;
                }

                // Team totals include every played player's score, zero or negative ones too.
                teamScore[player.scoreCard.team] += player.score;

                if (player.lifeTime > 0.0f && player.lifeTime > topLifetime)
                {
                    topLifetime = player.lifeTime;
                }

                if (player.maxKillingStreak > topKillingStreak)
                {
                    topKillingStreak = player.maxKillingStreak;
                }

                ++numPlayed;
                bTeamPlayed[arenaGameScreen.players[i].scoreCard.team] = true;

                // Try add score
                if (player.score > 0)
                {
                    // Only positive scores are offered to the score list, while every played
                    // player is offered to the time list below.
                    GameData.saveGameContainer.saveGameData.gameScores.mapScores[map].playerScoreList.TryAddScore(
                        player.scoreCard.name, player.score, player.lifeTime);
                }

                GameData.saveGameContainer.saveGameData.gameScores.mapScores[map].playerTimeList.TryAddTime(
                    player.scoreCard.name, player.score, player.lifeTime);
            }

            int wavesCompleted = 0;
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode ==  EGameMode.Wave)
            {
                CMALevel level = arenaGameScreen.level;
                // The cast relies on the level's current game mode being a WaveGameMode whenever
                // the configured mode is Wave.
                WaveGameMode gameMode = (WaveGameMode)level.currentGameMode;
                // In Wave mode the current wave number is stored as the waves completed; other
                // modes pass 0.
                wavesCompleted = gameMode.GetCurrentWave();
            }

            GameData.saveGameContainer.saveGameData.gameScores.UpdateStats(map, topLifetime, topKillingStreak, wavesCompleted);

            // numTeams counts teams with at least one played player.
            for (int i = 0; i < PlayerMouse.MaxTeams; ++i)
            {
                if (bTeamPlayed[i])
                {
                    ++numTeams;
                }
            }

            // With a single team, no team is marked as the winner.
            if (numTeams > 1)
            {
                // The maximum is taken over all teams, including teams nobody played on, whose
                // total is 0. With totals 0 (unplayed), -50 and -20, only the unplayed team is
                // marked; DrawText then shows no banner, because it also requires a positive team
                // score.
                int topTeamScore = teamScore[0];
                for (int i = 1; i < PlayerMouse.MaxTeams; ++i)
                {
                    if (teamScore[i] > topTeamScore)
                    {
                        topTeamScore = teamScore[i];
                    }
                }

                for (int i = 0; i < PlayerMouse.MaxTeams; ++i)
                {
                    if (teamScore[i] == topTeamScore)
                    {
                        bTeamWon[i] = true;
                    }
                }
            }

            // Runs for every player slot, played or not, and only when topScore is positive, so
            // the division never divides by zero.
            for (int i = 0; i < Gameplay.MaxPlayers; ++i)
            {
                if (topScore > 0)
                {
                    mouseScale[i] = baseScale + (adjustScale * ((float)arenaGameScreen.players[i].score / (float)topScore));
                }
            }

            ScoreList playerScoreList = GameData.saveGameContainer.saveGameData.gameScores.mapScores[map].playerScoreList;
            ScoreList playerTimeList = GameData.saveGameContainer.saveGameData.gameScores.mapScores[map].playerTimeList;

            // Checks the ten entries of the map's score and time lists; an entry flagged bNew is matched
            // back to a player by name, score and time.
            for (int i = 0; i < 10; ++i)
            {
                PlayerScore playerScore = playerScoreList.GetScore(i);
                // A player is flagged when name, score and lifetime all equal the new entry, so
                // two players with the same name and identical results would both be flagged.
                if (playerScore.bNew)
                {
                    for (int j = 0; j < Gameplay.MaxPlayers; ++j)
                    {
                        PlayerMouse player = arenaGameScreen.players[j];
                        if (player.bPlayed && ScorePlayerMatch(player, playerScore))
                        {
                            bHighScore[j] = true;
                        }
                    }
                }

                PlayerScore playerTime = playerTimeList.GetScore(i);
                if (playerTime.bNew)
                {
                    for (int j = 0; j < Gameplay.MaxPlayers; ++j)
                    {
                        PlayerMouse player = arenaGameScreen.players[j];
                        if (player.bPlayed && ScorePlayerMatch(player, playerTime))
                        {
                            bHighTime[j] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses exact equality, including on the float time, so a match needs the entry to hold
        /// exactly the values that were passed to TryAddScore or TryAddTime.
        /// </summary>
        public bool ScorePlayerMatch(PlayerMouse player, PlayerScore testScore)
        {
            if (player.scoreCard.name == testScore.name &&
                player.score == testScore.score &&
                player.lifeTime == testScore.time)
            {
                return true;
            }
            return false;
        }

        float myTime;

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);
            myTime += totalSeconds;
            mouseRotation += totalSeconds;

            GameInput gameInput = TransitionScreen.game.gameInput;

            // Every connected pad can act, not only a particular player's. A press counts only on
            // the frame the button goes from Released to Pressed; if A and B both go down in one
            // frame, Retry runs first and then GameComplete.
            for (int i = 0; i < GameInput.MaxInputs; ++i)
            {
                GamePadState currentGamePadState = gameInput.currentGamePadState[i];
                GamePadState previousGamePadState = gameInput.previousGamePadState[i];

                if (currentGamePadState.IsConnected)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed &&
                        previousGamePadState.Buttons.A == ButtonState.Released)
                    {
                        Retry();
                    }

                    if (currentGamePadState.Buttons.B == ButtonState.Pressed &&
                        previousGamePadState.Buttons.B == ButtonState.Released)
                    {
                        GameComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Returns to the game menu, calls ShowScreenHack with null and switches the gamer presence
        /// to AtMenu.
        /// </summary>
        public void GameComplete()
        {
                if (TransitionScreen.game.bUseMenu)
                {
                    TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GameMenu);
                }
                else
                {
                    TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GameMenu);
                }
                TransitionScreen.game.screenSystem.ShowScreenHack(null);

                TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.AtMenu);
        }

        /// <summary>
        /// Shows the arena game screen again.
        /// </summary>
        public void Retry()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.CMAGameScreen);
        }

        public override void Draw(float totalSeconds)
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            CMALevel level = arenaGameScreen.level;

            // The player models are drawn opaque and depth-tested before the sprite pass turns on
            // alpha blending.
            TransitionScreen.game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            TransitionScreen.game.GraphicsDevice.RenderState.DepthBufferEnable = true;

            // The menu view is set up on the ortho renderer first, and its matrices are then
            // copied to the sunburn renderer so the models use the same camera.
            level.orthoRenderer.DrawInitForMenu();

            level.sunburnRenderer.projection = level.orthoRenderer.matrixProjection;
            level.sunburnRenderer.view = level.orthoRenderer.matrixRotatedView;
            level.sunburnRenderer.world = level.orthoRenderer.matrixWorld;

            // The light points along (0, -1, 1).
            Vector3 lightDirection = Vector3.Zero;
            lightDirection.Y = -1.0f;
            lightDirection.Z = 1.0f;
            level.sunburnRenderer.SubmitDirectionalLight(
                lightDirection, Color.White, 1.0f);

            for (int i = 0; i < Gameplay.MaxPlayers; ++i)
            {
                PlayerMouse player = arenaGameScreen.players[i];

                if (player.bActive && player.bPlayed)
                {
                    CMASaveGameContainer saveGameContainer = (CMASaveGameContainer)TransitionScreen.game.saveGameContainer;
                    PlayerScoreCard scoreCard = saveGameContainer.saveGameData.scoreCard[i];

                    float thisRotation = mouseRotation;
                    // The top scorer's angle is doubled, so that model spins twice as fast; ties
                    // at topScore all spin faster.
                    if (topScore > 0 && player.score == topScore)
                    {
                        thisRotation *= 2.0f;
                    }

                    // Model x positions are 224, 480, 736 and 992 for players 0 to 3, all at y
                    // 600.
                    Vector2 screenPos = new Vector2(224 + (256 * i), 600.0f);
                    
                    PlayerMouse drawPlayer = arenaGameScreen.players[i];
                    // Draw changes the arena player objects themselves: hit points go back to the
                    // starting value, and position, size, scale and rotations are overwritten for
                    // the results view.
                    drawPlayer.hitPoints = drawPlayer.startingHP;

                    GameObject gameObject = drawPlayer;
                    gameObject.SetPosition(screenPos);
                    gameObject.SetSize(new Point(64, 64));
                    gameObject.transform3D.SetScale(mouseScale[i]);
                    gameObject.transform3D.SetRotationY(thisRotation);

                    gameObject.transform3D.SetRotationX(ViewControl.movingObjectAngle);

                    // With a nonzero stance, the body is turned by the negative of the spin angle.
                    if (scoreCard.playerEquip.stance != 0)
                    {
                        arenaGameScreen.players[i].bodyRotation = -thisRotation;
                    }
                    level.sunburnRenderer.DrawPlayerMouse(drawPlayer);
                }
            }

            // StartDraw comes after the models and light are submitted and before the sprite work;
            // EndDraw closes the frame on both the early return and the normal path.
            level.sunburnRenderer.StartDraw(totalSeconds);
            base.Draw(totalSeconds);
            float alpha = GetTransitionValue();

            // Nothing is drawn in the sprite pass while the screen is fully transparent, but the 3D
            // frame still ends.
            if (alpha == 0.0f)
            {
                level.sunburnRenderer.EndDraw(totalSeconds);
                return;
            }

            // The transition value scales the text alpha, for example 0.5 gives 127.
            byte colorAlpha = (byte)(255.0f * alpha);

            // SaveStateMode.SaveState makes the sprite batch restore the device render state when
            // it ends, so the 3D settings survive until EndDraw.
            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, 
                SpriteSortMode.Deferred, SaveStateMode.SaveState);

            for (int i = 0; i < Gameplay.MaxPlayers; ++i)
            {
                PlayerMouse player = arenaGameScreen.players[i];
                if (player.bActive && player.bPlayed)
                {
                    Color rectColor = TextureManager.playerColors[i];
                    rectColor.A = TextureManager.playerRectAlpha;

                    TextureManager.playerRectSource.Draw(
                        TransitionScreen.game.spriteBatch,
                        TextureManager.playerRects[i],
                        TextureManager.roundedRect16_48,
                        rectColor);

                    DrawText(i, colorAlpha);
                }
            }

            // Shows the save's total credits, which Reset has already raised by this game's scores
            // unless the shortcut was on.
            string moneyString = "FUNDS: $" + GameData.overlayRenderer.ConvertScoreToString(GameData.saveGameContainer.saveGameData.totalCredits);
            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont,
                moneyString,
                moneyPos,
                Color.White,
                0.0f,
                Vector2.Zero,
                alpha,
                SpriteEffects.None,
                0.0f);

            TransitionScreen.game.spriteBatch.End();

            level.sunburnRenderer.EndDraw(totalSeconds);
        }

        public void DrawText(int playerIndex, byte colorAlpha)
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)GameData.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);

            PlayerMouse player = arenaGameScreen.players[playerIndex];
            PlayerScoreCard scoreCard = GameData.saveGameContainer.saveGameData.scoreCard[playerIndex];


            // Text columns start at x 148, 404, 660 and 916 for players 0 to 3, at y 116.
            Vector2 drawPos = new Vector2((128 + (playerIndex * 256) + 20), 116);

            // Normal text is black, faded with the screen's transition alpha.
            Color drawColor = Color.Black;
            drawColor.A = colorAlpha;

            Color highScoreHighlight = Color.White;
            // pulse = |sin(4 * myTime)| cycles from 0 to 1 about every 0.785 seconds, so
            // highlighted text moves between black and white; at myTime 0.2 the channels are about
            // 183. The highlight keeps full alpha, whatever the transition value.
            float pulse = (float)Math.Abs(Math.Sin((double)(myTime * 4.0f)));
            highScoreHighlight.R = (byte)(pulse * highScoreHighlight.R);
            highScoreHighlight.G = (byte)(pulse * highScoreHighlight.G);
            highScoreHighlight.B = (byte)(pulse * highScoreHighlight.B);

            SpriteFont drawFont = TransitionScreen.smallFont;
            SpriteFont drawFontMedium = TransitionScreen.mediumFont;

            TransitionScreen.game.spriteBatch.DrawString(drawFontMedium,
                scoreCard.name,
                drawPos,
                drawColor);

            drawPos.Y += drawFontMedium.LineSpacing;

            Color moneyHighlight = drawColor;
            Color lifetimeHighlight = drawColor;
            Color streakHighlight = drawColor;

            // In Versus mode the funds and time lines are never highlighted, and the Best Streak
            // line is skipped below.
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode != EGameMode.Versus)
            {
                if (bHighScore[playerIndex])
                {
                    moneyHighlight = highScoreHighlight;
                }

                if (bHighTime[playerIndex])
                {
                    lifetimeHighlight = highScoreHighlight;
                }
            }

            // The streak highlight needs a positive top streak, and every player tied at the top
            // gets it.
            if (topKillingStreak > 0)
            {
                if (player.maxKillingStreak == topKillingStreak)
                {
                    streakHighlight = highScoreHighlight;
                }
            }

            // The team line is shown only when more than one team played, which shifts the lines
            // below it down.
            if (numTeams > 1)
            {
                TransitionScreen.game.spriteBatch.DrawString(drawFont,
                    "Team: " + GameData.teamNames[scoreCard.team],
                    drawPos,
                    drawColor);

                drawPos.Y += drawFont.LineSpacing;
            }

            TransitionScreen.game.spriteBatch.DrawString(drawFontMedium,
                "Funds: " + GameData.overlayRenderer.ConvertScoreToString(player.score),
                drawPos,
                moneyHighlight);

            drawPos.Y += drawFontMedium.LineSpacing;


            TransitionScreen.game.spriteBatch.DrawString(drawFontMedium,
                "Time: " + GameData.overlayRenderer.ConvertTimeToStringShort(player.lifeTime),
                drawPos,
                lifetimeHighlight);

            drawPos.Y += drawFontMedium.LineSpacing;

            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode != EGameMode.Versus)
            {
                TransitionScreen.game.spriteBatch.DrawString(drawFontMedium,
                    "Best Streak: " + player.maxKillingStreak,
                    drawPos,
                    streakHighlight);

                drawPos.Y += drawFontMedium.LineSpacing;
            }

            // The winner banner needs more than one team, the player's team marked as a winner and
            // a positive team total.
            if ((numTeams > 1) && bTeamWon[player.scoreCard.team] && (teamScore[player.scoreCard.team] > 0))
            {
                TransitionScreen.game.spriteBatch.DrawString(drawFontMedium,
                    "= Winning Team =",
                    drawPos,
                    highScoreHighlight);

                drawPos.Y += drawFontMedium.LineSpacing;
            }
        }
    }
}
