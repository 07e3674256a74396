using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ObmeDor.CMA;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    [Collection("Game")]
    public class PlayerSelectTests
    {
        private readonly RunningGame running;
        private readonly ScreenSystem screens;
        private readonly CMASaveGameData save = GameData.saveGameContainer.saveGameData;

        public PlayerSelectTests(RunningGame running)
        {
            this.running = running;
            running.BackToMainMenu();
            screens = running.Game.screenSystem;
            save.infoPopupFlags.bDisplayed = new[] { true, true, true, true, true };
            screens.ShowScreen(CMAScreens.PlayerSelectScreen);
            running.Frames(20);
            // A joins with the cursor on Ready.
            running.Press(0, Buttons.A);
        }

        [Fact]
        public void APlayerWhoOwnsOnlyTheStancesLastWeaponEquipsItFromNone()
        {
            PlayerEquip equip = save.scoreCard[0].playerEquip;
            int[] owned = save.globalInventory.inventory[equip.stance].quantity;
            int last = GameData.storeItemManager.category[equip.stance].items.Length - 1;
            // Two of the last weapon are owned, one of them in the right hand.
            for (int i = 0; i <= last; i++)
            {
                owned[i] = i == last ? 2 : 0;
            }
            equip.weaponStance[equip.stance].weapon = new[] { -1, last };

            // Mouse Config, then Weapons, then A on "L: None".
            running.Press(0, Buttons.DPadUp);
            running.Press(0, Buttons.A);
            running.Press(0, Buttons.DPadDown);
            running.Press(0, Buttons.DPadDown);
            running.Press(0, Buttons.A);
            running.Press(0, Buttons.A);

            Assert.Equal(last, equip.weaponStance[equip.stance].weapon[0]);
        }

        [Fact]
        public void AVibrationChangeAloneIsSavedOnLeaving()
        {
            FieldInfo saveRequested = typeof(GameEngine).GetField("bSaveRequested", BindingFlags.NonPublic | BindingFlags.Instance);
            saveRequested.SetValue(running.Game, false);
            Guide.SimulateTrialMode = false;
            try
            {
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
    }
}
