using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using StorageDevice = Microsoft.Xna.Framework.Storage.StorageDevice;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Pause popup. Its menu item order sets the selection indices, and Reset always starts on
    /// Resume at index 0.
    /// </summary>
    public class PausePopupMenu : PopUpMenu
    {
        // ctor.
        public PausePopupMenu()
            : base("PausePopupMenu", "Game Paused") //NOTE: parent members can't be used in ctor, the InitMenu also can't be called yet, so put menu code in InitMenu
        {
        }

        public override void InitMenu()
        {
            AddMenuItem("Resume", ResumeMenuItem);
            AddMenuItem("How To Play", HowToPlayMenuItem);
            AddMenuItem("Controls/HUD", ControlsMenuItem);
            AddMenuItem("Audio Levels", AudioLevelsMenuItem);
            AddMenuItem("Quit", QuitMenuItem);
        }

        public override void Reset()
        {
            base.Reset();
            SetSelection(0);

            //Set presence
            TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.AtMenu);
        }

        //The How To Play as a sub-menu
        public void HowToPlayMenuItem()
        {
            // Passing our name lets the sub-screen return to this menu when backing out.
            TransitionScreen.game.screenSystem.ShowPopupWithPrevious(CMAScreens.HowToPlayContents, name); //Passing in our name so it can show correctly for back-chaining
        }

        public void ControlsMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopupWithPrevious(CMAScreens.ControlsScreen, name); //Passing in our name so it can show correctly for back-chaining
        }

        public void AudioLevelsMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopupWithPrevious(CMAScreens.AudioLevelOptions, name); //Passing in our name so it can show correctly for back-chaining
        }

        public override void ExitScreen()
        {
            TransitionScreen.game.screenSystem.ShowPopup(null);

            //Set presence
            GameData.SetGamerPresenceDifficulty();
        }

        public void ResumeMenuItem()
        {
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }

        public void OptionsMenuItem()
        {
        }

        public void QuitMenuItem()
        {
            // The confirmation screen is shared, so the message and both callbacks are set again
            // each time before it is shown.
            ConfirmationPopupMenu confirm = (ConfirmationPopupMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.ConfirmationMenu);
            confirm.SetMessage("Are you sure you want to quit?");

            //Set up what happens on input
            confirm.SetYesFunction(QuitGameConfirm);

            //If user presses no, go back to the pause menu
            confirm.SetNoFunction(QuitGameCancel);

            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ConfirmationMenu);
        }

        public void QuitGameConfirm(int controllerIndex)
        {
            // Closes the popup before ending the game through the arena screen's level.
            TransitionScreen.game.screenSystem.ShowPopup(null);

            //Tell the level we're done
            ArenaGameScreen arenaScreen = (ArenaGameScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            arenaScreen.level.ForceEndGame();
        }

        public void QuitGameCancel(int controllerIndex)
        {
            // Choosing no reopens this pause menu instead of resuming play.
            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.PausePopupMenu);
        }
    }
}
