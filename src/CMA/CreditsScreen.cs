/*
 * Credits screen that lays out GameData.creditsList inside a 1024x576 rectangle, 12 lines per
 * column, with columns spaced a third of the rectangle's width apart. Reset sets the gamer
 * presence to watching credits. Pressing cancel calls ExitScreen, which shows the gallery screen
 * and sets the presence back to at-menu. Draw fills each column from top to bottom before moving
 * on to the next.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class CreditsScreen : MenuScreen
    {
        private const int maxLinesPerColumn = 12;
        private const int maxColumns = 3;

        public CreditsScreen() :
            base()
        {
            SetTitle("Credits");
            SetTargetRectCentered(1024, 576);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.B, "Back ");
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Reset()
        {
            base.Reset();
            // Reset runs each time the screen is shown, so the presence is set again on every
            // visit.
            TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.WatchingCredits);
        }

        public void ExitScreen()
        {
            TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.GalleryScreen);
            TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.AtMenu);
        }

        public override void ScreenClosed()
        {
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            if (TransitionScreen.game.gameInput.MenuCancel)
            {
                ExitScreen();
            }
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            float screenTransition = GetTransitionValue();

            // The line spacing of this font sets the vertical step between credit rows.
            SpriteFont font = TransitionScreen.mediumFont;

            if (screenTransition == 0) return;

            byte alpha = (byte)(255 * screenTransition);

            Color globalColor = Color.White;
            globalColor.A = alpha;

            int count = GameData.creditsList.Count;
            Vector2 position = new Vector2(targetRect.X + 32, targetRect.Y + 48);

            TransitionScreen.game.spriteBatch.Begin();

            int column = 0;
            int row = 0;

            for (int i = 0; i < count; i++)
            {
                // Integer division picks the column and the remainder picks the row. Entry 25
                // lands in column 2, row 1.
                column = i / maxLinesPerColumn;
                row = i - (column * maxLinesPerColumn);

                // Column offsets use integer arithmetic: column 2 is at 2*1024/3 = 682 pixels,
                // plus the 32-pixel margin.
                position.X = targetRect.X + 32 + (column * targetRect.Width / maxColumns);
                position.Y = targetRect.Y + 48 + (row * font.LineSpacing);

                // The transition value is passed as the scale, so the text grows from nothing to
                // full size as the screen comes in.
                TransitionScreen.game.spriteBatch.DrawString(font, GameData.creditsList[i],
                        position, Color.White, 0.0f, Vector2.Zero, screenTransition, SpriteEffects.None, 0);
            }

            TransitionScreen.game.spriteBatch.End();
        }
    }
}
