/*
 * Shows a fixed set of full-screen page textures one at a time. MenuSelect steps forward and
 * MenuCancel steps back. A page change fades out, FlipPageFadeDone commits the new index, and the
 * screen fades back in. Stepping past either end fades out and calls ExitBookFadeDone instead.
 * StartScreen is a one-page book whose navigation is held off until its timer passes forcedWait,
 * so any step leaves the book.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class FlipBookScreen : PlayScreen
    {
        /// <summary>
        /// Slots start null and are filled by SetPage; Draw shows pages[currentPage], so that slot
        /// must be set before it is drawn.
        /// </summary>
        Texture2D[] pages;
        int currentPage;
        /// <summary>
        /// Target index worked out in Update and read by FlipPageFadeDone when the fade-out
        /// completes.
        /// </summary>
        int newPage;
        protected bool bAllowNav;
        protected bool bDrawNav;

        public FlipBookScreen(int numPages)
        {
            pages = new Texture2D[numPages];
            bAllowNav = true;
            bDrawNav = true;
        }

        public override void Initialize()
        {
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Reset()
        {
            currentPage = 0;
            base.Reset();
        }

        public void SetPage(int index, Texture2D texture)
        {
            pages[index] = texture;
        }

        public override void Update(float totalSeconds)
        {
            if (bAllowNav)
            {
                // Pressing select and cancel in the same frame cancels out to no change.
                newPage = currentPage;
                if (TransitionScreen.game.gameInput.MenuSelect)
                {
                    ++newPage;
                }
                if (TransitionScreen.game.gameInput.MenuCancel)
                {
                    --newPage;
                }

                // Leaving the range exits the book: with 3 pages, select on index 2 gives 3 and
                // cancel on index 0 gives -1.
                if (newPage < 0 || newPage >= pages.Length)
                {
                    ExitBookTransition();
                    TransitionScreen.game.audioManager.PlayMenuSelect();
                    return;
                }

                if (newPage != currentPage)
                {
                    FlipPageTransition();
                    TransitionScreen.game.audioManager.PlayMenuSelectionChange();
                }
            }
        }

        public void FlipPageTransition()
        {
            StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, new TransitionCompleteFunction(FlipPageFadeDone));
        }

        public void FlipPageFadeDone()
        {
            currentPage = newPage;
            StartTransition(TransitionScreen.defaultTransTime, ETransitionType.In, null);
        }

        public void ExitBookTransition()
        {
            StartTransition(TransitionScreen.defaultTransTime, ETransitionType.Out, new TransitionCompleteFunction(ExitBookFadeDone));
        }

        public virtual void ExitBookFadeDone()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.HelpOptionsMenu);
        }

        public override void Draw(float totalSeconds)
        {
            TransitionScreen.game.spriteBatch.Begin();

            TransitionScreen.game.spriteBatch.Draw(pages[currentPage], new Vector2(0, 0), Color.White);

            if (pages.Length > 1)
            {
                // currentPage is zero-based, so index 1 of 3 pages reads PAGE 2 of 3.
                string pageText = "PAGE " + (currentPage + 1) + " of " + pages.Length;
                TransitionScreen.game.spriteBatch.DrawString(font, pageText, new Vector2(1024, 72), Color.White);
            }

            if (bDrawNav)
            {
                DrawCenteredStringBoxed("PRESS = TO GO BACK, ; TO CONTINUE", 600, Color.White, Color.Gray, 8);
            }

            TransitionScreen.game.spriteBatch.End();
        }
    }

    public class StartScreen : FlipBookScreen
    {
        const float forcedWait = 0;
        float time;

        public StartScreen()
            : base(1)
        {
            // Navigation stays off until Update sees time exceed forcedWait, and the footer hint
            // is never drawn.
            bAllowNav = false;
            bDrawNav = false;
        }

        public override void LoadContent()
        {
            SetPage(0, TransitionScreen.game.Content.Load<Texture2D>("screens/start_screen"));
        }

        public override void Update(float totalSeconds)
        {
            // With forcedWait at 0, the first update with a positive frame time enables
            // navigation.
            time += totalSeconds;
            if (time > forcedWait)
            {
                bAllowNav = true;
            }
            base.Update(totalSeconds);
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);
            if (time > forcedWait)
            {
                // base.Draw has already ended its batch, so the prompt needs its own Begin/End
                // pair.
                TransitionScreen.game.spriteBatch.Begin();
                DrawCenteredStringBoxed("PRESS START/; TO START", 600, Color.White, Color.Gray, 8);
                TransitionScreen.game.spriteBatch.End();
            }
        }

        /// <summary>
        /// With one page, both select and cancel step out of range, so any press lands here and
        /// shows the null screen once time has passed forcedWait.
        /// </summary>
        public override void ExitBookFadeDone()
        {
            if (time > forcedWait)
            {
                TransitionScreen.game.screenSystem.ShowScreen(null);
            }
        }
    }
}
