/*
 * Drives the running game through whole player tasks, pressing pads frame by frame through
 * RunningGame and then checking screens, save data and engine fields. All classes in the "Game"
 * collection share one RunningGame, so each constructor first returns to the main menu, and tests
 * that change shared state such as Guide.SimulateTrialMode put it back in finally. Private engine
 * fields and methods are reached through reflection.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ObmeDor.CMA;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    [Collection("Game")]
    public class JobTests
    {
        private readonly RunningGame running;
        private readonly ScreenSystem screens;
        /// <summary>
        /// Tests set their starting conditions by writing into this save data before driving the
        /// game.
        /// </summary>
        private readonly CMASaveGameData save = GameData.saveGameContainer.saveGameData;

        public JobTests(RunningGame running)
        {
            this.running = running;
            running.BackToMainMenu();
            screens = running.Game.screenSystem;
            // Marks all five info popups as already displayed, so none opens and takes presses
            // meant for the screen under test.
            save.infoPopupFlags.bDisplayed = new[] { true, true, true, true, true };
        }

        [Fact]
        public void TheFirstPlayGameRunsTheTrainingOnTheFirstMap()
        {
            // With training not completed, Play Game starts the training instead of the normal
            // flow.
            save.bTrainingCompleted = false;
            ((MainQuickMenu)screens.GetScreen(CMAScreens.MainQuickMenu)).PlayGameMenuItem();
            // Runs frames so the screen change takes effect before it is checked.
            running.Frames(20);

            ArenaGameScreen arena = (ArenaGameScreen)screens.GetScreen(CMAScreens.CMAGameScreen);
            Assert.Same(arena, running.Shown("currScreen"));
            Assert.IsType<TrainingGameMode>(arena.level.currentGameMode);
            Assert.Equal(0, save.arenaGameConfig.map);

            // The first instruction pops up once the first phase starts.
            running.Frames(4 * 60);
            Assert.Same(screens.GetScreen(CMAScreens.TrainingPopupMenu), screens.GetCurrPopup());
        }

        [Fact]
        public void BuyingInTheStoreOwnsTheItemAndSpendsItsCost()
        {
            // Quantity 1 means one is already owned, so a purchase raises it to two, the cap
            // checked below.
            Inventory handWeapons = save.globalInventory.inventory[(int)EInvTypes.HandWeapons];
            handWeapons.quantity[0] = 1;
            save.totalCredits = 5000;
            // Read from the store data, not fixed, so the expected credits follow the data files.
            int cost = GameData.storeItemManager.category[0].items[0].cost;
            screens.ShowScreen(CMAScreens.StoreScreen);
            running.Frames(20);

            // A buys the first item of the first category, the one whose quantity and cost were
            // taken above.
            running.Press(0, Buttons.A);
            Assert.Equal(2, handWeapons.quantity[0]);
            Assert.Equal(5000 - cost, save.totalCredits);

            // At the category's cap of two a further press buys nothing.
            running.Press(0, Buttons.A);
            Assert.Equal(2, handWeapons.quantity[0]);
            Assert.Equal(5000 - cost, save.totalCredits);
        }

        /// <summary>
        /// Opens Player Select, where A joins pad 1 with the cursor on Ready.
        /// </summary>
        private void JoinPlayerSelect()
        {
            screens.ShowScreen(CMAScreens.PlayerSelectScreen);
            running.Frames(20);
            running.Press(0, Buttons.A);
        }

        [Fact]
        public void APlayerWhoOwnsOnlyTheStancesLastWeaponEquipsItFromNone()
        {
            JoinPlayerSelect();
            PlayerEquip equip = save.scoreCard[0].playerEquip;
            // The inventory is indexed by the stance number, the same index as the store category
            // used for the last item.
            int[] owned = save.globalInventory.inventory[equip.stance].quantity;
            int last = GameData.storeItemManager.category[equip.stance].items.Length - 1;
            // Two of the last weapon are owned, one of them in the right hand.
            for (int i = 0; i <= last; i++)
            {
                owned[i] = i == last ? 2 : 0;
            }
            // The left slot holds -1 for none, which is the "L: None" entry pressed below.
            equip.weaponStance[equip.stance].weapon = new[] { -1, last };

            // Mouse Config, then Weapons, then A on "L: None".
            running.Press(0, Buttons.DPadUp);
            running.Press(0, Buttons.A);
            running.Press(0, Buttons.DPadDown);
            running.Press(0, Buttons.DPadDown);
            running.Press(0, Buttons.A);
            running.Press(0, Buttons.A);

            // The left hand now holds the last weapon, the only one with a copy to spare.
            Assert.Equal(last, equip.weaponStance[equip.stance].weapon[0]);
        }

        [Fact]
        public void ANamePressWhileMovingRightOffTheLastCommandTypesTheFirstKey()
        {
            JoinPlayerSelect();
            PlayerSelectScreen select = (PlayerSelectScreen)screens.GetScreen(CMAScreens.PlayerSelectScreen);
            // Moves the cursor and presses A to open the name entry that editNames and
            // nameEditIndex below describe.
            for (int i = 0; i < 4; i++)
            {
                running.Press(0, Buttons.DPadUp);
            }
            running.Press(0, Buttons.A);
            // Cleared so the typed key is the whole name afterwards.
            select.editNames[0] = "";
            // The middle slot of Backspace, the last command; right wraps round to "0".
            select.nameEditIndex[0] = 47;

            // The move and the A come on the same frame, the case this test covers.
            running.Press(0, Buttons.DPadRight, Buttons.A);

            // A typed the key the cursor moved to, 0, not Backspace where it started, which would
            // have left the name empty.
            Assert.Equal("0", select.editNames[0]);
        }

        [Fact]
        public void AVibrationChangeAloneIsSavedOnLeaving()
        {
            // The private flag is cleared first, so only this test's leaving can set it.
            FieldInfo saveRequested = typeof(GameEngine).GetField("bSaveRequested", BindingFlags.NonPublic | BindingFlags.Instance);
            saveRequested.SetValue(running.Game, false);
            // The shared game runs in trial mode, as the last test asserts; this test runs with it
            // off and restores it in finally.
            Guide.SimulateTrialMode = false;
            try
            {
                JoinPlayerSelect();
                running.Press(0, Buttons.DPadUp);
                running.Press(0, Buttons.DPadUp);
                running.Press(0, Buttons.A);
                // B leaves the player's menu, and B again leaves the screen.
                running.Press(0, Buttons.B);
                running.Press(0, Buttons.B);

                Assert.Same(screens.GetScreen(CMAScreens.GameMenu), running.Shown("currScreen"));
                Assert.True((bool)saveRequested.GetValue(running.Game));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void ASaveThatFirstPicksADeviceTakesTheSavingBannerDown()
        {
            GameEngine game = running.Game;
            FieldInfo saving = typeof(GameEngine).GetField("bSaveGameSaving", BindingFlags.NonPublic | BindingFlags.Instance);
            // With no storage device, the save must first pick one, which is the path this test
            // covers.
            typeof(GameEngine).GetField("storageDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, null);
            Guide.SimulateTrialMode = false;
            try
            {
                game.RequestSaveGame();
                // The saving banner is up as soon as the save is requested.
                Assert.True((bool)saving.GetValue(game));
                // GameEngine.Update runs this on the frame after the request.
                typeof(GameEngine).GetMethod("DoSaveGame", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);

                // The save lands under this folder relative to the working directory, which the
                // finally deletes.
                Assert.True(File.Exists("SaveGames/ObmeDor Arena/savegame.sav"));
                // After picking a device and writing, the banner flag is down again.
                Assert.False((bool)saving.GetValue(game));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                // Recursive delete, so later runs start without a save file.
                Directory.Delete("SaveGames", true);
            }
        }

        [Fact]
        public void AnInfoPopupTypesACharacterEveryThreeTenthsOfASecond()
        {
            save.bTrainingCompleted = true;
            // Clears only the Store flag, so DisplayInfoData shows that popup and returns true.
            save.infoPopupFlags.bDisplayed[(int)EInfoText.Store] = false;
            Assert.True(GameData.DisplayInfoData(EInfoText.Store));
            running.Frames(20);
            InformationPopup popup = (InformationPopup)screens.GetCurrPopup();
            FieldInfo charPos = typeof(InformationPopup).GetField("charPos", BindingFlags.NonPublic | BindingFlags.Instance);
            // charPos counts the characters typed so far; the count is taken once the popup has
            // opened.
            int typed = (int)charPos.GetValue(popup);

            running.Frames(60);

            // Sixty frames at 60 per second is one second, and one character per 0.3 s gives 3.33,
            // so 3 or 4 depending on where the count started.
            Assert.InRange((int)charPos.GetValue(popup) - typed, 3, 4);
        }

        [Fact]
        public void QuittingAPausedMatchEndsItOnTheResults()
        {
            save.bTrainingCompleted = true;
            save.arenaGameConfig.mode = EGameMode.Wave;
            ArenaGameScreen arena = (ArenaGameScreen)screens.GetScreen(CMAScreens.CMAGameScreen);
            for (int i = 0; i < 4; i++)
            {
                // Only pad 0's player is active, to match numPlayers below.
                arena.players[i].bActive = i == 0;
            }
            arena.gameplay.numPlayers = 1;
            screens.ShowScreen(CMAScreens.CMAGameScreen);
            running.Frames(60);

            // Start pauses the match and brings up the pause popup.
            running.Press(0, Buttons.Start);
            Assert.Same(screens.GetScreen(CMAScreens.PausePopupMenu), screens.GetCurrPopup());
            // Four presses down reach the quit entry, which A then chooses.
            for (int i = 0; i < 4; i++)
            {
                running.Press(0, Buttons.DPadDown);
            }
            running.Press(0, Buttons.A);
            Assert.Same(screens.GetScreen(CMAScreens.ConfirmationMenu), screens.GetCurrPopup());
            // Down and A give the confirming answer.
            running.Press(0, Buttons.DPadDown);
            running.Press(0, Buttons.A);

            // "Game Over" shows for two seconds before the results.
            running.Frames(3 * 60);
            Assert.Same(screens.GetScreen(CMAScreens.GameOverScreen), running.Shown("currScreen"));
        }

        [Fact]
        public void ExitingTheTrialOffersThePurchaseWhichNeedsASignedInGamer()
        {
            // The shared game starts in trial mode; tests that switch it off put it back.
            Assert.True(Guide.IsTrialMode);
            MainQuickMenu menu = (MainQuickMenu)screens.GetScreen(CMAScreens.MainQuickMenu);
            menu.ExitGameMenuItem();
            running.Frames(20);
            Assert.Same(screens.GetScreen(CMAScreens.ExitGamePurchaseMenu), screens.GetCurrPopup());

            // A chooses the purchase, which needs a signed-in gamer, so the system popup shows
            // instead and the trial remains.
            running.Press(0, Buttons.A);
            Assert.Same(screens.GetScreen(ScreenSystem.SystemPopup), running.Shown("currSystemPopup"));
            Assert.True(Guide.IsTrialMode);
        }
    }
}
