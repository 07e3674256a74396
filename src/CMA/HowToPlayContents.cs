/*
 * Shows the manual's table of contents as a popup. All five entries share one handler, which maps
 * the chosen entry to a manual page, sets that page on the How To Play screen, and then opens that
 * screen as a popup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class HowToPlayContents : PopUpMenu
    {
        /// <summary>
        /// Manual page for each entry, in InitMenu order. For example, choosing Tips (selection 3)
        /// opens page 5.
        /// </summary>
        int[] pageIndex = { 0, 2, 4, 5, 9 };

        public HowToPlayContents()
            : base("HowToPlayContents", "How To Play - Table Of Contents")
        {
            SetTargetRectCentered(1000, 544);
        }

        public override void InitMenu()
        {
            AddMenuItem("Overview", SelectManualPage);
            AddMenuItem("Controls", SelectManualPage);
            AddMenuItem("Drone Details", SelectManualPage);
            AddMenuItem("Tips", SelectManualPage);
            AddMenuItem("Notes", SelectManualPage);
        }

        public void SelectManualPage()
        {
            HowToPlayScreen manualScreen = (HowToPlayScreen)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.HowToPlayScreen);
            manualScreen.SetCurrentPage(pageIndex[GetSelection()]);

            TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.HowToPlayScreen);
        }
    }
}
