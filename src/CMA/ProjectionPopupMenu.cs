/*
 * A popup with two items that both run ProjectionSelectMenuItem, which writes the current
 * selection into the saved arena config and closes the popup. Reset highlights the saved value, so
 * the stored projection is the selection value itself, and the order of AddMenuItem calls defines
 * what each value means. Closing refreshes the game menu's projection text before the popup is
 * cleared.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Popup menu for selecting orthographic (classic) or perspective (new)
    /// camera matrix projection, which affects arena gameplay.
    /// </summary>
    public class ProjectionPopupMenu : PopUpMenu
    {
        private Vector2 infoPos;

        #region Initializations

        public ProjectionPopupMenu() : base("ProjectionPopupMenu", "Select Projection")
        {
            SetTargetRectCentered(600,300);

            // The hint sits 16 px in from the left edge of the 600x300 box. Its top is 16 + 32 px
            // plus one small-font line above the box's bottom edge, which is Y + 300 - 48 -
            // LineSpacing.
            this.infoPos = 
                new Vector2(this.targetRect.X+16, this.targetRect.Y + this.targetRect.Height - 16 - 32 - TransitionScreen.smallFont.LineSpacing);
        }

        public override void InitMenu()
        {
            AddMenuItem("Orthographic (Classic)", ProjectionSelectMenuItem);
            AddMenuItem("Perspective (New)", ProjectionSelectMenuItem);
        }

        #endregion Initializations


        #region Updates

        public override void Reset()
        {
            base.Reset();
            SetSelection(GameData.saveGameContainer.saveGameData.arenaGameConfig.projection);
        }

        #endregion Updates



        public override void ExitScreen()
        {
            GameMenu menu = (GameMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.GameMenu);
            menu.UpdateProjectionText();

            // Passing null clears the shown popup; the game menu text was already updated above.
            TransitionScreen.game.screenSystem.ShowPopup(null);
        }


        #region Menu Item Calls

        public void ProjectionSelectMenuItem()
        {            
            GameData.saveGameContainer.saveGameData.arenaGameConfig.projection = GetSelection();

            ExitScreen();
        }

        #endregion Menu Item Calls


        #region Draw

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            // hack out if transition value not set, popup not visible, done drawing
            float value = GetTransitionValue();
            if (0 == value) return;

            TransitionScreen.game.spriteBatch.Begin();

            // The hint is drawn in its own batch after base.Draw has finished, so it appears on
            // top of the menu.
            TransitionScreen.game.spriteBatch.DrawString(
                                    TransitionScreen.smallFont, "Press X in game to change projection mode",
                                    this.infoPos,
                                    Color.White);

            TransitionScreen.game.spriteBatch.End();
        }

        #endregion Draw
    }
}
