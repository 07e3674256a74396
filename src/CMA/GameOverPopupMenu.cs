/*
 * Game-over popup offering Retry and Quit. Retry resets the arena game screen, then clears the
 * popup. Quit gives the shared confirmation popup a message and two callbacks before showing it,
 * so those callbacks decide whether play ends at the main menu or returns to this popup.
 */
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class GameOverPopupMenu : PopUpMenu
    {
        public GameOverPopupMenu()
            : base("GameOverPopupMenu", "What's Next?")
        {
        }

        public override void InitMenu()
        {
            AddMenuItem("Retry",           new QuickMenuItem.MenuSelectionFunction(RetryMenuItem));
            AddMenuItem("Quit",            new QuickMenuItem.MenuSelectionFunction(QuitMenuItem));
        }

        public override void ExitScreen()
        {
            // do nothing, since you can't exit this screen
        }

        public void RetryMenuItem()
        {
            // The cast requires the screen registered as CMAGameScreen to be an ArenaGameScreen,
            // or it throws. The screen is reset before the popup is cleared.
            ArenaGameScreen gameScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            gameScreen.Reset();
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }

        public void OptionsMenuItem()
        {
        }

        public void QuitMenuItem()
        {
            ConfirmationPopupMenu m = (ConfirmationPopupMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.ConfirmationMenu);
            m.SetMessage("Are you sure you want to quit?");
            // The message and both callbacks are set before ShowPopup, so the confirmation screen
            // reports its answer back to this menu.
            m.SetYesFunction(QuitGameConfirm);
            m.SetNoFunction(QuitGameCancel);
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ConfirmationMenu);
        }

        public void QuitGameConfirm(int controllerIndex)
        {
           TransitionScreen.game.screenSystem.ShowPopup(null);
           TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
        }

        public void QuitGameCancel(int controllerIndex)
        {
            // Cancelling shows this popup again instead of clearing it, which keeps the player on
            // the game-over choice.
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.GameOverPopupMenu);
        }
    }
}
