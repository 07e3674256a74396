/*
 * Runs wave play as a loop of two phases, chosen by the sign of waveTimer. In the countdown phase
 * each second is shown and voiced. In the wave phase spawners are added and enemies drawn from a
 * per-wave budget until the budget and the live enemies both reach zero, which starts the next
 * countdown. Reset sets wave 0 and starts the first countdown. NextWave raises the wave number,
 * records it on every player and recomputes the inherited spawn settings, while SpawnEnemy spends
 * the budget that Update watches.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class WaveGameMode : CMAGameMode
    {
        /// <summary>
        /// Number of the wave in progress or last finished; it is 0 before the first wave.
        /// </summary>
        int currentWave;
        /// <summary>
        /// While this is 0 or more Update counts down; once it is negative Update runs the wave
        /// instead.
        /// </summary>
        float waveTimer;
        /// <summary>
        /// The countdown number last shown, so each number is displayed and voiced only when it
        /// changes.
        /// </summary>
        int lastWaveTime;
        /// <summary>
        /// UpdateWaveData sets this true on waves that are a multiple of randomInterval.
        /// </summary>
        bool bFlash;
        bool bCheckedVIP;

        public WaveGameMode(CMALevel level) : base(level)
        {
            // With 5, waves 5, 10, 15 and so on count as random for IsRandomWave and bFlash.
            randomInterval = 5;
        }

        public void NextWave()
        {
            currentWave++;

            // Every object in the player manager is cast to PlayerMouse, so any other type there
            // throws an InvalidCastException.
            GameObjectManager playerMgr = level.gameObjMgr[(int)CMAObjectTypes.Player];
            for(int i = 0;i < playerMgr.gameObjects.Count;i++)
            {
                PlayerMouse player = (PlayerMouse)playerMgr.gameObjects[i];
                player.maxWave = currentWave;
            }

            UpdateWaveData();
            bPerformAwardCheck = true;
        }

        public int GetCurrentWave()
        {
            return currentWave;
        }

        void UpdateWaveData()
        {
            // Integer division raises the step every five waves: waves 0-4 give 0 and waves 5-9
            // give 1.
            int hardFactor = currentWave/5;

            // Example: wave 7, difficulty 1 and two players give hardFactor 1, spawnRate 1.4 s,
            // resetTime 3.9 s, maxSpawners 8 and maxEnemies 20.
            spawnRate                     = 2.00f - 0.5f * (float)difficulty - 0.1f * (float)hardFactor;
            resetTime                     = 5.00f - 1.0f * (float)difficulty - 0.1f * (float)hardFactor;
            maxSpawners                 = 2 * (hardFactor+1) * numPlayers;
            maxEnemies                     = 5 * (hardFactor+1) * (difficulty + 1);

            // Only maxSpawners is capped; maxEnemies keeps growing with hardFactor.
            if(maxSpawners > 100)
            {
                maxSpawners = 100;
            }

            // At difficulty 3, spawnRate reaches 0 at hardFactor 5 (wave 25). After that,
            // UpdateSpawners adds a spawner on every frame with positive elapsed time, until
            // maxSpawners is reached.
            if(spawnRate < 0.0f)
            {
                spawnRate = 0.0f;
            }

            if(resetTime < 0.0f)
            {
                resetTime = 0.0f;
            }

            spawnType = GetRandomSpawnType(currentWave);

            // This is also true for wave 0, because 0 % 5 is 0.
            if(currentWave % randomInterval == 0)
            {
                bFlash = true;
            }
            else
            {
                bFlash = false;
            }
        }

        public bool IsRandomWave()
        {
            if(currentWave % randomInterval == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the number changes; spawn settings keep their old values until UpdateWaveData runs,
        /// which Reset and NextWave both do.
        /// </summary>
        public void SetWave(int num)
        {
            currentWave = num;
        }

        public override void Reset()
        {
            // UpdateWaveData must run after the wave is set to 0, so that the countdown below
            // starts from the wave-0 resetTime.
            SetWave(0);
            UpdateWaveData();

            waveTimer = resetTime;
            spawnerTimer = 0.0f;
            // The ceiling, as Update shows it, so a resetTime of 3.8 shows 4 first.
            lastWaveTime = (int)Math.Ceiling(waveTimer);
            // UpdateWaveData has just set bFlash true for wave 0, so it is cleared before the
            // opening countdown text.
            bFlash = false;
            GameData.overlayRenderer.SetFadingText(lastWaveTime.ToString(), 1.0f, bFlash);

            if(GameData.audioManager.bBypass == false)
            {
                // Voices the number if a clip exists for it; larger numbers fall back to the award
                // sound. Update makes the same choice.
                if(lastWaveTime < GameData.audioManager.voiceNumbers.number.GetLength(0))
                {
                   GameData.audioManager.voiceNumbers.number[lastWaveTime].Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                }
                else
                {
                    GameData.audioManager.sfxGame.newAward.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                }
            }

            bCheckedVIP = false;
        }

        void CheckVIP()
        {
            GameData.saveGameContainer.saveGameData.gameAwardList.CheckSecretAwards();
			bCheckedVIP = true;
        }

        public override void Update(float timeSeconds)
        {
            if(!bCheckedVIP)
            {
                CheckVIP();
            }

            if(waveTimer >= 0.0f)
            {
                waveTimer -= timeSeconds;
                // Truncation toward zero rounds non-integer times up: 3.2 s shows 4 and 0.5 s
                // shows 1. A small negative value such as -0.01 also gives 1, so 0 is never shown.
                int newWaveTime = (int)waveTimer + 1;
                if(lastWaveTime != newWaveTime)
                {
                    lastWaveTime = newWaveTime;
                    GameData.overlayRenderer.SetFadingText(lastWaveTime.ToString(), 1.0f, bFlash);

                    if(GameData.audioManager.bBypass == false)
                    {
                        if(lastWaveTime < GameData.audioManager.voiceNumbers.number.GetLength(0))
                        {
                           GameData.audioManager.voiceNumbers.number[lastWaveTime].Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                        }
                        else
                        {
                            GameData.audioManager.sfxGame.newAward.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                        }
                    }
                }

                if(waveTimer <= 0.0f)
                {
                    spawnerTimer = 0.0f;
                    NextWave();
                    int newWave = GetCurrentWave();

                    GameData.overlayRenderer.SetFadingText("WAVE " + newWave, 2.0f, bFlash);

                    if(GameData.audioManager.bBypass == false)
                    {
                        GameData.audioManager.voiceEvents.nextWave.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                    }

                    // The random obstacles are rearranged on waves 15, 30, 45 and so on.
                    if(newWave % 15 == 0)
                    {
                        level.RearrangeRandomObstacles();
                    }

                    // Integer division gives a bonus of 0 for waves 1-9, 1 for waves 10-19, and so
                    // on.
                    level.SetDroneArmorBonus(newWave/10);
                    // Paired with the TurnOffSpawners call in SpawnEnemy, which ran when the
                    // previous budget reached 0.
                    level.TurnOnSpawners();

                    // Brings the spawner count up to maxSpawners at once; after that,
                    // UpdateSpawners adds one per interval while the count differs and budget
                    // remains.
                    AddWaveSpawners();
                }
            }
            else
            {
                UpdateSpawners(timeSeconds);

                // The wave ends only when nothing is left to spawn and no enemy is alive, for
                // example a budget of 0 plus 0 live enemies.
                if(maxEnemies + level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count == 0)
                {
                    // The next countdown starts with the resetTime and bFlash of the wave just
                    // finished, because NextWave recomputes them only when this countdown ends.
                    waveTimer = resetTime;
                    spawnerTimer = 0.0f;
                    lastWaveTime = (int)Math.Ceiling(waveTimer);
                    GameData.overlayRenderer.SetFadingText(lastWaveTime.ToString(), 1.0f, bFlash);

                    if(GameData.audioManager.bBypass == false)
                    {
                        if(lastWaveTime < GameData.audioManager.voiceNumbers.number.GetLength(0))
                        {
                           GameData.audioManager.voiceNumbers.number[lastWaveTime].Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                        }
                        else
                        {
                            GameData.audioManager.sfxGame.newAward.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                        }
                    }
                }
            }
        }

        public void UpdateSpawners(float timeSeconds)
        {
            // No spawners are added once this wave's enemy budget is spent.
            if(maxEnemies == 0)
                return;

            if(level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count == maxSpawners)
                return;

            spawnerTimer += timeSeconds;
            // Adds at most one spawner per call, and the subtraction keeps the overshoot. With
            // spawnRate 1.4 and 0.016 s frames, a spawner appears about every 88 frames.
            if(spawnerTimer > spawnRate)
            {
                spawnerTimer -= spawnRate;

                int numSpawners = 1;
                level.AddRandomSpawner(numSpawners);
            }
        }

        public void AddWaveSpawners()
        {
            // This is zero or negative when the count is already at or above maxSpawners, and then
            // the loop adds none.
            int numSpawners = maxSpawners - level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;
            for(int i = 0;i < numSpawners;i++)
            {
                level.AddRandomSpawner(1);
            }
        }

        public override bool CanSpawnEnemy()
        {
            return true;
        }

        public override bool CanSpawnFactory()
        {
            return false;
        }

        public override void SpawnEnemy()
        {
            // Each call spends one unit of the budget set in UpdateWaveData.
            maxEnemies--;

            // At 0 the spawners are switched off, and Update ends the wave once the live enemies
            // are gone.
            if(maxEnemies == 0)
            {
                level.TurnOffSpawners();
            }
        }

        public override void SpawnFactory()
        {

        }

        public override void Draw(float timeSeconds)
        {
            SpriteFont myFont = GameData.overlayRenderer.mediumTextFont;

            Vector2 fontPos = new Vector2(500.0f, GameData.overlayRenderer.drawAreaRect.Bottom - myFont.LineSpacing);
            Color fontColor = Color.White;

            int numEnemies = level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count;
            // Live enemies plus those still to spawn: 3 alive and 12 in the budget shows 15.
            int numEnemiesRemaining = numEnemies + maxEnemies;

            // SaveStateMode.SaveState makes End restore the device render state, so this overlay
            // leaves the state of the surrounding drawing as it was.
            GameData.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,  SpriteSortMode.Deferred,  SaveStateMode.SaveState);
            GameData.overlayRenderer.DrawStringWithBaseCoat(myFont, 
                                                            "[WAVE: " + currentWave + "]  ENEMIES LEFT: " + numEnemiesRemaining,
                                                            fontPos,
                                                            fontColor,
                                                            Color.Black);
            GameData.game.spriteBatch.End();
        }

        public override void DrawDebugData()
        {
            Vector2 fontPos = new Vector2(0.0f, 200.0f);
            Color fontColor = Color.White;

            int numSpawners = level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;
            int numEnemies = level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count;
            PlayerMouse player = null;

            if(level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count > 0)
                player = (PlayerMouse)level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects[0];

            GameData.game.spriteBatch.Begin();
            GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("WAVE: " + GetCurrentWave()), fontPos, fontColor);
            fontPos.Y += 20.0f;

            GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("SPAWNERS: " + numSpawners + "/" + maxSpawners), fontPos, fontColor);
            fontPos.Y+= 20.0f;

            GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("SPAWN TYPE: " + spawnType), fontPos, fontColor);
            fontPos.Y+= 20.0f;

            GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("ENEMIES: " + numEnemies), fontPos, fontColor);
            fontPos.Y+= 20.0f;

            // Unlike Draw, this shows only the enemies not yet spawned and leaves out the live
            // ones.
            GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("ENEMIES LEFT: " + maxEnemies), fontPos, fontColor);

            if(player != null)
            {
                fontPos.Y+= 40.0f;
                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("KILLING STREAK: " + player.killingStreak), fontPos, fontColor);
                fontPos.Y+= 20.0f;

                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, ("TIME SINCE LAST KILL: " + player.timeSinceLastKill), fontPos, fontColor);
            }

            GameData.game.spriteBatch.End();
        }
    }
}
