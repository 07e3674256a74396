/*
 * Runs the arena play screen. The constructor builds the events, gameplay and level objects from
 * class names in the game setup, links them to each other and creates one player per slot. Reset
 * restarts music, players and subsystems in a fixed order. Update stops for a lost controller,
 * advances the level and watches for the pause buttons. Drawing is handed to the gameplay object,
 * with a black fade drawn over it during transitions, and vibration is cleared whenever the pause
 * popup opens.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Core;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class ArenaGameScreen : PlayScreen
    {
        public bool bGameOverScreenShown;

        public GameEvents gameEvents;
        public CMALevel level;

        public CMAGameplay gameplay;

        public PlayerMouse[] players;

        public ArenaGameScreen()
            : base()
        {
            // These static level limits are set before the level object is created and initialised
            // below.
            Level.globalMaxBullets = 400;
            Level.globalObjectTypes = CMAObjectTypes.NumTypes;

            // Each object's concrete type comes from a class name in the game setup, created by
            // name and cast, so the named class must derive from the type it is cast to or the
            // cast throws.
            this.gameEvents = (GameEvents)Core.Core.CreateObjectByName(game.gameSetup.gameEventsClass);
            this.gameplay = (CMAGameplay)Core.Core.CreateObjectByName(game.gameSetup.gameplayClass);
            this.level = (CMALevel)Core.Core.CreateObjectByName(game.gameSetup.levelClass);
            // The level and gameplay point at each other, at this screen and at the engine, and
            // all these links are set before level.Init runs.
            level.arenaGameScreen = this;
            level.gameplay = gameplay;

            gameplay.level = level;
            gameplay.gameEngine = game;

            level.Init();

            // One player per possible slot, named player_0, player_1 and so on, with the loop
            // index cast to PlayerIndex so that slot i is bound to pad i.
            players = new PlayerMouse[Gameplay.MaxPlayers];
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                players[i] = new PlayerMouse("player_" + i, CMAObjectTypes.Player, (PlayerIndex)i);
                players[i].SetSize(64, 64);
            }

            loadWeight = 75; // Heavy load!!
        }
        public override void Initialize()
        {
            base.Initialize();
            GameData.Reset();
        }
        public override void LoadContent()
        {
            ModelManager.LoadModels(game);
            GameData.LoadMapData(game);
            level.LoadContent();
            GameData.overlayRenderer.LoadTextures(game);
        }
        public override void Reset()
        {
            // Music starts here only once training is completed, and the map number doubles as the
            // song index, so it must stay within the audio manager's levelSongs array.
            if (GameData.saveGameContainer.saveGameData.bTrainingCompleted)
                GameData.audioManager.PlaySong(GameData.saveGameContainer.saveGameData.arenaGameConfig.map);

            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                players[i].transform3D.SetScale(1.0f);
                // Active players get a full Init, while inactive slots are only reset and have
                // bDead cleared.
                if (players[i].bActive)
                    players[i].Init();
                else
                {
                    players[i].Reset();
                    players[i].bDead = false;
                }
            }

            // Shared game data is reset after the players and before gameplay and level, and
            // base.Reset runs only after the HUD positions are refreshed.
            GameData.Reset();

            bGameOverScreenShown = false;
            gameplay.Reset();
            level.Reset();
            GameData.overlayRenderer.UpdateHUDPositions();

            base.Reset();

            GameData.SetGamerPresenceDifficulty();
        }
        /// <summary>
        /// Forces single-player easy settings, no random obstacles or infinite ammo, and map 0, writing them
        /// into the save data.
        /// </summary>
        public void SetTrainingModeForPlayer(int playerIndex)
        {
            // playerIndex indexes the players array directly, so it must be below
            // Gameplay.MaxPlayers.
            PlayerMouse p = players[playerIndex];

            // Set player to active if not already 
            p.bActive = true;
            p.transform3D.SetRotationX(ViewControl.movingObjectAngle); // Fly in animation is off and player doesn't move, set it to rotate to final state now

            p.spotLightColor = TextureManager.playerColors[playerIndex];

            // Use Easy game settings
            GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod0_RandomObstacles] = false;
            GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod1_InfiniteAmmo] = false;
            GameData.saveGameContainer.saveGameData.arenaGameConfig.difficulty = EDifficultyLevels.Easy;
            // The shortcut values are kept in step with the Easy difficulty written just above.
            GameData.shortcuts.difficultyInt = 0;
            GameData.shortcuts.bInsane = false;

            // Use Barn map
            GameData.saveGameContainer.saveGameData.arenaGameConfig.map = 0;

            // Hand player to training mode class
            level.trainingGameMode.SetPlayerIndex(playerIndex);
            // Training runs with one player, whatever numPlayers held before.
            gameplay.numPlayers = 1;
        }
        /// <summary>
        /// Returns true if any active player's pad reports not connected; inactive slots are
        /// skipped, so a missing pad in an unused slot never counts.
        /// </summary>
        private bool ControllerDisconnected()
        {
            bool bControllerDisconnected = false;

            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                if (players[i].bActive && !TransitionScreen.game.gameInput.currentGamePadState[i].IsConnected)
                {
                    bControllerDisconnected = true;
                }
            }

            return bControllerDisconnected;
        }
        /// <summary>
        /// Handles input for the main level, this is where the bulk of the game
        /// code takes place.
        /// </summary>
        public override void Update(float totalSeconds)
        {
            // While a controller is missing, the rest of the update is skipped every frame, so the
            // level does not advance.
            if (ControllerDisconnected())
            {
                TransitionScreen.game.screenSystem.ShowControllerDisconnected();
                return;
            }

            // Camera control reads only pad 0, comparing its current and previous state.
            ViewControl.Update(TransitionScreen.game.gameInput.currentGamePadState[0], TransitionScreen.game.gameInput.previousGamePadState[0]);

            level.Update(totalSeconds);

            if (level.collisionMgr.bCollision && level.collisionMgr.bStopOnCollision)
                return; // Don't continue if there was a collision that needs corrective actions

            bool bGameOver = false;

            if (bGameOver)
                GameOverFadeOut();

            Utils.Update(TransitionScreen.game.gameTime);

            // Check for the pause button
            if (!bGameOver)
            {
                // Every input slot is checked, not just active players, so any connected pad can
                // pause; Start and Back act only on the frame the button goes from released to
                // pressed, so a held button does not reopen the popup each frame.
                for (int i = 0; i < GameInput.MaxInputs; i++)
                {
                    GamePadState current = TransitionScreen.game.gameInput.currentGamePadState[i];
                    GamePadState previous = TransitionScreen.game.gameInput.previousGamePadState[i];

                    if (current.IsConnected)
                    {
                        if (current.Buttons.Start == ButtonState.Pressed && previous.Buttons.Start == ButtonState.Released)
                        {
                            PauseScreen();
                            return;
                        }

                        if (current.Buttons.Back == ButtonState.Pressed)
                        {
                            if (previous.Buttons.Back == ButtonState.Released)
                            {
                                PauseScreen();
                                return;
                            }
                        }
                    }
                }
            }
        }
        private void GameOverFadeOut()
        {
            // Fades out over the default transition time and calls GoToGameOverScreen once the
            // fade has finished.
            StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, new Engine.TransitionCompleteFunction(this.GoToGameOverScreen));
        }
        private void GoToGameOverScreen()
        {
            gameplay.level.TurnOffVibration();
        }
        public void TurnOffVibration()
        {
            // Walks the level's player game objects rather than this screen's players array; the
            // local name hides the field, and each entry is cast to PlayerMouse.
            List<GameObject> players = gameplay.level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;
            for (int i = 0; i < players.Count; i++)
            {
                PlayerMouse player = (PlayerMouse)players[i];
                player.vibration.Reset();
            }
        }
        private void PauseScreen()
        {
            // No pause popup during the end-of-game transition or delay, and vibration is left as
            // it is in that case.
            if (level.bGameEndTransition || level.bGameEndDelay)
                return;

            if (game.bUseMenu)
                TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.PausePopupMenu);
            else
                TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.PausePopupMenu);

            // Vibration is stopped once the popup is requested, so pads do not keep rumbling
            // behind the menu.
            TurnOffVibration();
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        public override void Draw(float totalSeconds)
        {
            gameplay.Draw(totalSeconds);
        }
        public override void DrawTransition(float totalSeconds)
        {
            // The transition value is scaled to a byte and inverted: 0 gives alpha 255 (solid
            // black), 0.25 gives 191.25 truncated to 191, and 1 gives 0 (no fade).
            byte alpha = (byte)(255.0f - (GetTransitionValue() * 255.0f));

            // Draw fade over play screen
            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Color fadeColor = new Color(Color.Black.R, Color.Black.G, Color.Black.B, alpha);
            // One black quad covering the preferred back buffer size, drawn with the alpha
            // computed above.
            TransitionScreen.game.spriteBatch.Draw(TransitionScreen.fadeTexture, new Rectangle(0, 0, TransitionScreen.game.graphics.PreferredBackBufferWidth, TransitionScreen.game.graphics.PreferredBackBufferHeight), fadeColor);

            TransitionScreen.game.spriteBatch.End();
        }
        public override void DrawLast(float totalSeconds)
        {
        }
    }
}
