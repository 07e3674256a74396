/*
 * Holds a centred text box shown over the game until a pad presses A. Load reads the lines between
 * [Text] and [TextEnd] from a file and keeps each line's text after its first '='. It then sizes a
 * backing box and sets bDisplay. Update clears bDisplay on a fresh A press, and Draw paints the
 * box, the lines and a continue prompt. The static game must be set before Load or Update.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.Engine
{
    public class DisplayMessage
    {
        public static GameEngine game;
        public bool bDisplay = false;
        List<string> text = new List<string>();
        public SpriteFont spriteFont;

        Vector2 textPos;
        Rectangle backRect;

        public DisplayMessage()
        {
            // The font is taken at construction; assigning another before Load changes the
            // measurement too.
            spriteFont = TransitionScreen.defaultFont;
        }

        public void Load(string filename)
        {
            text.Clear();
            List<string> stringText = new List<string>();

            using (StreamReader inputFile = new StreamReader(filename))
            {
                while (!inputFile.EndOfStream)
                {
                    string stringLine = inputFile.ReadLine().Trim();
                    if (!String.IsNullOrEmpty(stringLine))
                    {
                        // A leading '#' marks a comment line, which is skipped.
                        if (string.Compare(stringLine, 0, "#", 0, 1) != 0)
                        {
                            if (stringLine.Contains("[Text]"))
                            {
                                // A later [Text] section replaces an earlier one, so only the last
                                // is shown.
                                stringText = MapLayer.LoadStringList(inputFile, "[TextEnd]");
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < stringText.Count; ++i)
            {
                // Each line needs an '=' or line[1] throws; "Line=a = b" keeps "a = b".
                string[] line = stringText[i].Split(new char[] { '=' }, 2);
                text.Add(line[1].Trim());
            }

            CalculateTextPos();

            bDisplay = true;
        }

        void CalculateTextPos()
        {
            Vector2 longestSize = Vector2.Zero;

            for (int i = 0; i < text.Count; ++i)
            {
                Vector2 stringSize = spriteFont.MeasureString(text[i]);
                if (stringSize.X > longestSize.X)
                {
                    longestSize.X = stringSize.X;
                }
                if (stringSize.Y > longestSize.Y)
                {
                    longestSize.Y = stringSize.Y;
                }
            }

            Viewport viewport = game.graphics.GraphicsDevice.Viewport;

            // Only the widest and the tallest single line are centred, and further lines extend
            // below the centre. With a 1280x720 viewport and a 400x30 longest size, textPos is
            // (440, 345).
            textPos.X = (viewport.Width / 2) - (longestSize.X / 2);
            textPos.Y = (viewport.Height / 2) - (longestSize.Y / 2);

            // One extra row holds the prompt; Inflate adds 16 on each side, so three lines give a
            // box at (424, 329) sized 432 by 152.
            backRect = new Rectangle((int)textPos.X, (int)textPos.Y, (int)longestSize.X, (int)longestSize.Y * (text.Count + 1));
            backRect.Inflate(16, 16);
        }

        public void Update(float timeSeconds)
        {
            for (int i = 0; i < GameInput.MaxInputs; ++i)
            {
                GamePadState gamePadState = game.gameInput.currentGamePadState[i];
                GamePadState gamePadPreviousState = game.gameInput.previousGamePadState[i];

                // A fresh A press on any pad hides the message.
                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    if (gamePadPreviousState.Buttons.A == ButtonState.Released)
                    {
                        bDisplay = false;
                    }

                }

            }
        }
        public void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            spriteBatch.Begin();

            spriteBatch.Draw(TransitionScreen.fadeTexture, backRect, Color.Black);
            Vector2 drawPosition = textPos;
            for (int i = 0; i < text.Count; ++i)
            {
                spriteBatch.DrawString(spriteFont, text[i], drawPosition, Color.White);
                drawPosition.Y += spriteFont.LineSpacing;
            }

            spriteBatch.DrawString(spriteFont, "Press ; to continue", drawPosition, Color.White);

            spriteBatch.End();
        }
    }
}
