/*
 * Checks edge cases of ScreenSystem popups in the shared running game: closing popups that are not
 * open must not halt the current screen, and with screen transitions off, closing a shown popup
 * and system popup must still remove both instead of waiting on a transition.
 */
using ObmeDor.CMA;
using ObmeDor.Engine;
using Xunit;

namespace ObmeDor.Tests
{
    [Collection("Game")]
    public class ScreenSystemTests
    {
        private readonly RunningGame running;
        private readonly ScreenSystem screens;

        public ScreenSystemTests(RunningGame running)
        {
            this.running = running;
            running.BackToMainMenu();
            screens = running.Game.screenSystem;
        }

        [Fact]
        public void ClosingAPopupThatIsNotShownLeavesTheScreenRunning()
        {
            screens.CloseSystemPopup();
            // Passing null to ShowPopup is how a popup is closed, as the second test also uses.
            screens.ShowPopup(null);
            running.Frames(5);

            Assert.Null(running.Shown("currSystemPopup"));
            Assert.Same(screens.GetScreen(CMAScreens.MainQuickMenu), running.Shown("currScreen"));
        }

        [Fact]
        public void WithTransitionsOffAClosedPopupGoes()
        {
            screens.ShowPopup(CMAScreens.ConfirmationMenu);
            screens.ShowSystemPopup(SystemWarning.ControllersDisconnected, -1);
            running.Frames(20);
            screens.bScreenTransitions = false;
            try
            {
                screens.ShowPopup(null);
                screens.CloseSystemPopup();
                running.Frames(30);

                Assert.Null(screens.GetCurrPopup());
                Assert.Null(running.Shown("currSystemPopup"));
            }
            finally
            {
                // Restored so later tests in the shared game get transitions.
                screens.bScreenTransitions = true;
            }
        }
    }
}
