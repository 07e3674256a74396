/*
 * Draws a full-screen crash report. SetException stores the exception and sets bActive; Draw then
 * fills the screen with black and writes a title, the message and the stack trace from the top
 * down. LoadContent must supply the engine first, and Draw reads members of the exception, so
 * SetException must have run before it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObmeDor.Engine
{
    /// <summary>
    /// Class for displaying exception crash report.
    /// </summary>
    public class ExceptionReporter
    {
        public bool bActive;

        private Rectangle backRect = new Rectangle(0, 0, 1280, 720);

        private GameEngine game;
        private Exception exception;

        public void LoadContent(GameEngine game)
        {
            this.game = game;
        }

        public void SetException(Exception e)
        {
            bActive = true;
            this.exception = e;
        }

        public void Draw()
        {
            Vector2 drawPos = Vector2.Zero;
            SpriteFont font = TransitionScreen.smallFont;

            game.spriteBatch.Begin();

            game.spriteBatch.Draw(TransitionScreen.fadeTexture, backRect, Color.Black);

            drawPos = DrawString(font, "SYSTEM CRASH REPORT", drawPos);

            drawPos = DrawString(font, "message:" + exception.Message, drawPos);
            drawPos = DrawString(font, "stack:" + exception.StackTrace, drawPos);

            game.spriteBatch.End();
        }

        /// <summary>
        /// It returns pos moved down by the measured height of the whole string, so a multi-line
        /// stack trace pushes the next string below all of its lines.
        /// </summary>
        public Vector2 DrawString(SpriteFont font, string message, Vector2 pos)
        {
            Vector2 size = font.MeasureString(message);
            game.spriteBatch.DrawString(font, message, pos, Color.White);
            pos.Y += size.Y;
            return pos;
        }

    }
}
