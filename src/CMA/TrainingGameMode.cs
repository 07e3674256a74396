/*
 * Runs a scripted training session as a numbered sequence of phases on top of the base game mode.
 * Update works as a small state machine with three branches. While the start flag is set, it
 * counts time until the phase popup is shown. While the end flag is set, it counts a pause and
 * then moves to the next phase through StartPhase. Otherwise it polls IsLevelCleared. StartPhase
 * refills the first player object and sets up spawners for the phase, and SpawnEnemy spends the
 * enemy budget that the phase set. Reset has to run before Update does anything, because only
 * Reset sets bTrainingActive.
 */
using System;

using ObmeDor.Engine;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObmeDor.CMA;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class TrainingGameMode : CMAGameMode
    {
        /// <summary>
        /// Draw shows index 0 during phase 0 and index 1 during phases 1 to 5.
        /// </summary>
        string[] objectives = new string[] { "Destroy All Factories", "Destroy Drone" };

        /// <summary>
        /// -1 before training begins. Phase 0 is the spawner drill, phases 1 to 5 each give one
        /// enemy, phase 6 clears at once, and phase 7 returns to the menu.
        /// </summary>
        int currentPhase;
        /// <summary>
        /// Both timeouts are in seconds. Each is compared against an accumulator that grows by the
        /// frame time.
        /// </summary>
        const float PhaseStartTimeout = 1.0f;
        const float PhaseEndTimeout = 2.0f;

        /// <summary>
        /// At most one of the two flags is acted on per frame, and the start flag is checked first.
        /// </summary>
        bool bCurrentPhaseStarted;
        bool bCurrentPhaseEnded;
        float currentPhaseStartTime;
        float currentPhaseEndTime;
        int playerIndex;
        /// <summary>
        /// Only Reset sets this to true, so a freshly constructed mode ignores level clears until
        /// it has been reset.
        /// </summary>
        bool bTrainingActive;

        public TrainingGameMode( CMALevel level ) : base( level )
        {
            randomInterval = 5;
            // Starting at -1 makes IsLevelCleared report cleared right away, so the first Update
            // after Reset begins the end pause that leads into phase 0.
            this.currentPhase = -1;
        }

        public void SetPlayerIndex( int index )
        {
            playerIndex = index;
        }

        public override void Reset()
        {
            // Clears both flags and both timers so the next Update reaches the bTrainingActive
            // branch and runs the -1 to 0 transition again.
            this.currentPhase = -1;
            bCurrentPhaseStarted = false;
            bCurrentPhaseEnded = false;
            currentPhaseEndTime = 0.0f;
            currentPhaseStartTime = 0.0f;
            bTrainingActive = true;
        }

        public override void Update( float timeSeconds )
        {
            if( bCurrentPhaseStarted )
            {
                // The comparison comes before the addition, so the popup fires on the frame after
                // the total reaches the timeout. For example, at 0.25 s frames it fires on the
                // fifth frame, once 1.0 s has built up.
                if( currentPhaseStartTime >= TrainingGameMode.PhaseStartTimeout )
                {
                    DisplayTrainingPopup();
                    bCurrentPhaseStarted = false;
                }
                else
                {
                    currentPhaseStartTime += timeSeconds;
                }
            } 
            // phase target cleared , sleep for a bit and go to next phase
            else if( bCurrentPhaseEnded )
            {
                if( currentPhaseEndTime >= TrainingGameMode.PhaseEndTimeout )
                {
                    // proceed to next phase
                    currentPhase++;
                    StartPhase();
                    bCurrentPhaseEnded = false;
                    // Setting the start flag hands the new phase to the popup branch on the
                    // following frames.
                    bCurrentPhaseStarted = true;
                }
                else
                {
                    currentPhaseEndTime += timeSeconds;
                }
            }
            else if( bTrainingActive )
            {
                // The clear check runs only while neither timer is active. In phases 1 to 5 it can
                // also restart the current phase as a side effect.
                if( IsLevelCleared() )
                {
                    bCurrentPhaseEnded = true;
                    // Zeroes the pause timer so each phase gets the full PhaseEndTimeout pause.
                    currentPhaseEndTime = 0.0f;
                }
            }
        }

        void StartPhase()
        {
            // Assumes a player object already sits at slot 0 of the player list. Every phase
            // resets score, hit points and EMP count, which lets IsLevelCleared judge a kill by
            // score reaching 1.
            PlayerMouse player = (PlayerMouse)level.gameObjMgr[ (int)CMAObjectTypes.Player ].gameObjects[0];
            player.score = 0;
            player.hitPoints = player.startingHP;
            player.empCount = 3;
            // Starting ammo is added to what is left rather than replacing it, and this direct
            // addition does not go through AddAmmo's MaxAmmo cap.
            player.weapons[0].ammo += player.weapons[0].weapon.template.startingAmmo;
            player.weapons[1].ammo += player.weapons[1].weapon.template.startingAmmo;

            if( this.currentPhase == 0 )
            {
                // Five spawners are placed and then switched off, so they produce no enemies and
                // only serve as targets to destroy.
                AddSpawners(5);
                level.TurnOffSpawners();
            }
            else if( this.currentPhase > 0 && this.currentPhase < 6 )
            {
                level.RemoveAllSpawners();
                // One spawner and one enemy per phase. The spawn type follows the phase, so phase
                // 3 gives spawnType 2.
                this.maxSpawners = 1;
                this.maxEnemies = 1;
                this.spawnRate = 2.0f;
                this.spawnerTimer = 2.0f;
                this.spawnType = currentPhase - 1;

                AddSpawners(1);
            }
            // taunt phase
            else if( currentPhase == 6 )
            {
                
            }
            // Goodbye!
            else if( this.currentPhase == 7 )
            {
                GameData.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
                GameData.game.screenSystem.ShowScreenHack(null);

                // The save flag ensures the training payment is added to the score only the first
                // time training is finished.
                if( !GameData.saveGameContainer.saveGameData.bTrainingCompleted )
                {
                    GameData.saveGameContainer.saveGameData.bTrainingCompleted = true;
                    GameData.saveGameContainer.saveGameData.AddToScore(GameData.TrainingPayment);
                }

                GameData.orthoRenderer.DrawInitForMenu();
                GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[0] = true;
                
            }
        }

        public void DisplayTrainingPopup()
        {
            TrainingPopup tp = (TrainingPopup) GameData.game.screenSystem.GetScreen(CMAScreens.TrainingPopupMenu);

            // Indexes the text table by phase, so it needs currentPhase to be 0 or more and to
            // have a matching entry.
            tp.SetStringList( GameData.trainingTextData[currentPhase].stringList );

            GameData.game.screenSystem.ShowPopup(CMAScreens.TrainingPopupMenu);
        }

        public void UpdateSpawners( float timeSeconds )
        {
            // Nothing is added once the enemy budget is spent or the spawner count equals
            // maxSpawners.
            if( maxEnemies == 0 ) return;
            if( level.gameObjMgr[ (int)CMAObjectTypes.Spawner ].gameObjects.Count == maxSpawners ) return;

            spawnerTimer += timeSeconds;

            // Subtracting spawnRate keeps the leftover time. With spawnRate 2.0, a timer at 1.9
            // plus a 0.2 s frame reaches 2.1, adds one spawner and carries 0.1 forward.
            if( spawnerTimer > spawnRate )
            {
                spawnerTimer -= spawnRate;
                level.AddRandomSpawner( 1 );
            }
        }

        public void AddSpawners( int newSpawnersToSpawn )
        {
            for( int i = 0; i < newSpawnersToSpawn; ++i )
            {
                level.AddRandomSpawner( 10 );
            }
        }

        /// <summary>
        /// Enemies are always allowed and factories never are. Only the phase's enemy budget limits
        /// spawning.
        /// </summary>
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
            // In phases 1 to 5 the budget is 1, so the first enemy spawned switches the spawners
            // off.
            maxEnemies--;
            if( maxEnemies == 0 )
            {
                level.TurnOffSpawners();
            }
        }

        public override void SpawnFactory()
        {
        }

        public override void Draw( float timeSeconds )
        {
            SpriteFont font = GameData.overlayRenderer.mediumTextFont;

            // Anchors the text at the horizontal center of the overlay area, one line above its
            // bottom. The text width is subtracted later to center each string.
            Vector2 pos = new Vector2( GameData.overlayRenderer.drawAreaRect.X + GameData.overlayRenderer.drawAreaRect.Width / 2,
                GameData.overlayRenderer.drawAreaRect.Bottom - font.LineSpacing );

            Color col = Color.White;

            int spawners = this.level.gameObjMgr[ (int)CMAObjectTypes.Spawner ].gameObjects.Count;
            int enemies = this.level.gameObjMgr[ (int)CMAObjectTypes.Enemy ].gameObjects.Count;

            // Phase 0 counts remaining spawners as targets, and every other phase counts live
            // enemies.
            int targets = 0;
            if( currentPhase == 0)
            {
                // destroy all spawners
                targets = spawners;
            }
            else
            {
                targets = enemies;
            }

            GameData.game.spriteBatch.Begin( SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState );

            String text = "TARGETS LEFT : " + targets;
            Vector2 stringSize = font.MeasureString( text );
            pos.X = pos.X - stringSize.X / 2;
            // Brightness pulses as abs(sin(4t)), repeating every quarter pi seconds (about 0.785
            // s). At t = 0.125 this gives sin(0.5) ≈ 0.479, so each channel is set to 122.
            float percentage = (float)Math.Abs( Math.Sin( level.time * 4 ) );
            byte val = (byte)( percentage * 255 );
            col.R = val;
            col.G = val;
            col.B = val;
            GameData.overlayRenderer.DrawStringWithBaseCoat( font, text, pos, col, Color.Black );

            if( currentPhase >= 0 && currentPhase < 6 )
            {
                String objective = null;

                if( currentPhase == 0 )
                {
                    objective = "TRAINING OBJECTIVE: " + objectives[0];
                }
                else
                {
                    objective = "TRAINING OBJECTIVE: " + objectives[1];
                }

                stringSize = font.MeasureString( objective );
                // The objective line sits one line spacing above the targets line and is centered
                // on its own measured width.
                pos.Y -= font.LineSpacing;
                pos.X = GameData.overlayRenderer.drawAreaRect.X + GameData.overlayRenderer.drawAreaRect.Width / 2 - stringSize.X / 2; ;
                GameData.overlayRenderer.DrawStringWithBaseCoat( font, objective, pos, Color.White, Color.Black );
            }

            GameData.game.spriteBatch.End();
        }

        public override void DrawDebugData()
        {
            // Draws debug text from a fixed point at (0, 200), moving down 20 pixels per line and
            // leaving an extra gap before the player lines.
            Vector2 pos = new Vector2( 0, 200 );
            Color col = Color.White;


            int spawners = this.level.gameObjMgr[ (int)CMAObjectTypes.Spawner ].gameObjects.Count;
            int enemies = this.level.gameObjMgr[ (int)CMAObjectTypes.Enemy ].gameObjects.Count;

            PlayerMouse player = null;
            // Unlike StartPhase and IsLevelCleared, this checks that a player exists before
            // reading its stats.
            if( level.gameObjMgr[ (int)CMAObjectTypes.Player ].gameObjects.Count > 0 )
            {
                player = (PlayerMouse)level.gameObjMgr[ (int)CMAObjectTypes.Player ].gameObjects[0];
            }
            
            GameData.game.spriteBatch.Begin();
            GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "SPAWNERS: " + spawners + "/" + maxSpawners, pos, col ); pos.Y += 20;
            GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "SPAWN TYPE: " + spawnType, pos, col ); pos.Y += 20;
            GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "ENEMIES: " + enemies, pos, col ); pos.Y += 20;
            GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "ENEMIES LEFT: " + maxEnemies, pos, col );
            if( player != null )
            {
                pos.Y += 40;
                GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "KILLING STREAK: " + player.killingStreak, pos, col ); pos.Y += 20;
                GameData.game.spriteBatch.DrawString( TransitionScreen.defaultFont, "TIME SINCE LAST KILL: " + player.timeSinceLastKill, pos, col );
            }
            GameData.game.spriteBatch.End();
        }

        public bool IsLevelCleared()
        {
            int spawners = this.level.gameObjMgr[ (int)CMAObjectTypes.Spawner ].gameObjects.Count;
            int enemies = this.level.gameObjMgr[ (int)CMAObjectTypes.Enemy ].gameObjects.Count;
         
            // Phase 0 is cleared only when every spawner has been destroyed.
            if( currentPhase == 0 ) 
            {
                // destroy all spawners
                if( spawners == 0 )
                {
                    return true;
                }
            }
            else if( currentPhase > 0 && currentPhase < 6 )
            {
                PlayerMouse player = (PlayerMouse)level.gameObjMgr[ (int)CMAObjectTypes.Player ].gameObjects[0];
                // StartPhase set score to 0, so a score or killing streak of 1 means the single
                // enemy was killed. Zeroing both budgets and switching spawners off then stops
                // further spawning.
                if( player.score == 1 || player.killingStreak == 1 )
                {
                    maxSpawners = 0;
                    maxEnemies = 0;
                    level.TurnOffSpawners();
                    return true;
                }
                else if( spawners + enemies + player.score + player.killingStreak == 0 )
                {
                    // do it again..
                    StartPhase();
                    return false;
                }
            }
            else if( currentPhase == -1 )
            {
                // phase reset
                return true;
            }
            else if( currentPhase == 6 )
            {
                // taunt phase
                return true;
            }
            
            // Phase 7 and any higher value never count as cleared, so the sequence stops there.
            return false;
        }
    }
}
