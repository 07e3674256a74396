/*
 * Plays matches inside the shared running game and checks gameplay rules: wave spawning, drone
 * headings, sound cleanup on restart, door triggers, the countdown text, pad loss, results and
 * awards. StartMatch sets the save's arena config and active players the way Player Select would,
 * then shows the arena screen, so each test begins from a fresh match; calling it again is also
 * how a restart is exercised.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using ObmeDor.CMA;
using ObmeDor.CMA.GameObjects;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    [Collection("Game")]
    public class MatchTests
    {
        private readonly RunningGame running;
        private readonly ArenaGameScreen arena;
        private readonly CMASaveGameData save = GameData.saveGameContainer.saveGameData;

        public MatchTests(RunningGame running)
        {
            this.running = running;
            running.BackToMainMenu();
            arena = (ArenaGameScreen)running.Game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
        }

        /// <summary>
        /// Starts a match of the active players on map 0 at Easy, as Player Select does.
        /// </summary>
        private void StartMatch(EGameMode mode, int players)
        {
            save.bTrainingCompleted = true;
            save.arenaGameConfig.mode = mode;
            save.arenaGameConfig.map = 0;
            save.arenaGameConfig.difficulty = EDifficultyLevels.Easy;
            // All three modifiers off.
            save.arenaGameConfig.modifiers = new bool[3];
            GameData.shortcuts.difficultyInt = 0;
            for (int i = 0; i < 4; i++)
            {
                arena.players[i].bActive = i < players;
            }
            arena.gameplay.numPlayers = players;
            running.Game.screenSystem.ShowScreen(CMAScreens.CMAGameScreen);
            // Ten frames let the match set up before the test reads it.
            running.Frames(10);
        }

        [Fact]
        public void AWaveGameGivesEachPlayerTwoFactoriesInTheFirstWave()
        {
            // A factory's one random cell may land on another object and be dropped, so the cells
            // are drawn from a fixed seed.
            RoomMap.random = new System.Random(1);
            StartMatch(EGameMode.Wave, 2);
            // The countdown runs 5 s at Easy; then the first wave sets up its factories.
            running.Frames(5 * 60 + 10);

            // Two players times two factories gives four spawners.
            Assert.Equal(4, arena.level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count);
            // Played for a countdown past ten, which has no spoken number.
            Assert.NotNull(GameData.audioManager.sfxGame.newAward);
        }

        [Fact]
        public void ADroneThatEndsAnAttackOnItsTargetKeepsAHeading()
        {
            StartMatch(EGameMode.Wave, 1);
            // Eight seconds, past the 5 s countdown, so the first wave has put a drone in play.
            running.Frames(8 * 60);
            Enemy drone = (Enemy)arena.level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects[0];
            PlayerMouse player = arena.players[0];
            // The drone sits on its target's position, so the vector towards the target is zero;
            // the heading must still be a number.
            drone.SetPosition(player.position);
            drone.target = player;
            drone.bFollowingPlayer = true;
            drone.bAttacking = true;
            // A full timer ends the attack on this update.
            drone.attackTimer = drone.attackRate;

            drone.Update(RunningGame.Frame);

            Assert.False(float.IsNaN(drone.transform3D.GetRotationY()));
        }

        [Fact]
        public void RestartingAMatchStopsAFlameThatWasFiring()
        {
            StartMatch(EGameMode.Wave, 1);
            // Asks the sound manager to start player 0's flame, which its Update then does.
            GameData.gameSounds.bPlayFlame[0] = true;
            GameData.gameSounds.Update(RunningGame.Frame);
            SoundEffectInstance flame = GameData.audioManager.playingFlame[0];
            Assert.Equal(SoundState.Playing, flame.State);

            StartMatch(EGameMode.Wave, 1);

            // The same instance, held from before the restart, is now stopped.
            Assert.Equal(SoundState.Stopped, flame.State);
        }

        [Fact]
        public void OpeningAPortalDoorOfTwoPanelsMakesEachTriggerLiveOnce()
        {
            StartMatch(EGameMode.Wave, 1);
            List<GameObject> triggers = arena.level.gameObjMgr[CMAObjectTypes.Trigger].gameObjects;
            int before = triggers.Count;
            Door door = new Door("door", CMAObjectTypes.Door);
            door.doorStateManager = new DoorStateManager("door");
            door.doorStateManager.SetInitalPowerState(true);
            door.portal = new DoorPortal();
            for (int i = 0; i < 2; i++)
            {
                door.doorObjects.Add(new DoorObject("panel" + i, CMAObjectTypes.DoorObject));
                // With two panels and two triggers, adding every trigger once per panel would give
                // 2 × 2 = 4; the check below wants 2, one per trigger.
                door.portal.triggers.Add(new Trigger("trigger" + i, CMAObjectTypes.Trigger));
            }
            // Added to the level before opening, so the triggers join the level's Trigger list.
            arena.level.AddGameObject(door);

            door.doorStateManager.SetOpen();

            Assert.Equal(before + 2, triggers.Count);
        }

        [Fact]
        public void TheCountdownFromAFractionalResetTimeShowsEachNumberOnce()
        {
            StartMatch(EGameMode.Wave, 1);
            WaveGameMode mode = (WaveGameMode)arena.level.currentGameMode;
            mode.SetWave(4);
            running.Frames(5 * 60 + 10);
            // Wave 5 resets to 4.9 s at Easy once its budget is spent and no drone is left.
            mode.maxEnemies = 0;
            arena.level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Clear();

            // The overlay's private fading text is sampled once a frame to see each number shown.
            FieldInfo fadingText = typeof(OverlayRenderer).GetField("fadingText", BindingFlags.NonPublic | BindingFlags.Instance);
            List<string> shown = new List<string>();
            for (int i = 0; i < 5 * 60; i++)
            {
                running.Frames(1);
                string text = (string)fadingText.GetValue(GameData.overlayRenderer);
                // A text is recorded only when it differs from the last, so a number held over
                // many frames counts once and a repeated number shows as a second entry.
                if (shown.Count == 0 || shown[shown.Count - 1] != text)
                {
                    shown.Add(text);
                }
            }

            // The numbers must run 5 to 1 with none twice, then the next wave's title.
            Assert.Equal(new[] { "5", "4", "3", "2", "1", "WAVE 6" }, shown);
        }

        [Fact]
        public void AnUnpluggedPadHoldsTheMatchUntilItIsBackAndThePopupClosed()
        {
            StartMatch(EGameMode.Wave, 1);
            GameInput input = running.Game.gameInput;
            input.previousGamePadState[0] = input.currentGamePadState[0];
            // A default GamePadState reports IsConnected false, which the game reads as the pad
            // unplugged.
            input.currentGamePadState[0] = new GamePadState();
            running.Frames(30);
            // The life clock is read once the popup has had time to open; it must not move over
            // the next 30 frames.
            float clock = arena.players[0].lifeTime;
            running.Frames(30);

            Assert.Same(running.Game.screenSystem.GetScreen(ScreenSystem.SystemPopup), running.Shown("currSystemPopup"));
            Assert.Equal(clock, arena.players[0].lifeTime);

            // B on pad 0 dismisses the popup, after which the match clock runs again.
            running.Press(0, Buttons.B);
            Assert.Null(running.Shown("currSystemPopup"));
            Assert.True(arena.players[0].lifeTime > clock);
        }

        [Fact]
        public void TheResultsHighlightANewBestTimeWithoutANewHighScore()
        {
            StartMatch(EGameMode.Wave, 1);
            PlayerMouse player = arena.players[0];
            // A zero score cannot be a new high score, while a life time this long is taken to
            // beat the stored best.
            player.score = 0;
            player.lifeTime = 4321.5f;

            GameOverScreen results = (GameOverScreen)running.Game.screenSystem.GetScreen(CMAScreens.GameOverScreen);
            // Reset is called directly so the highlights are worked out from the score and time
            // just set.
            results.Reset();

            Assert.False(results.bHighScore[0]);
            Assert.True(results.bHighTime[0]);
        }

        [Fact]
        public void TheSecretAwardCheckGivesTheTrainingAward()
        {
            GameAwardList awards = save.gameAwardList;
            // Replaced with a fresh GameAward so an earlier award does not decide the result.
            awards.awards[15] = new GameAward();
            save.bTrainingCompleted = true;

            awards.CheckSecretAwards();

            Assert.True(awards.awards[15].bAwarded);
        }
    }
}
