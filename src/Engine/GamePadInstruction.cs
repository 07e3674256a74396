/*
 * Lays out a single centred row of button icons, each followed by its text, along the bottom edge
 * of a rectangle. AddNote measures each note's text when it is added. CalculateSize must run after
 * the last AddNote and before Draw, since Draw uses only the positions it stores. Reset empties
 * the row for reuse.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace ObmeDor.Engine
{
    public class InstructionNote
    {
        public Texture2D texture;
        public string text;
        public Vector2 textSize;
        public Vector2 texturePos;
        public Vector2 textPos;
    }

    public class GamePadInstruction
    {
        private List<InstructionNote> notes;

        public GamePadInstruction()
        {
            notes = new List<InstructionNote>();
        }

        /// <summary>
        /// These are pixel offsets: the gap between an icon and its text, a downward shift for the
        /// row, and an upward shift for icons.
        /// </summary>
        private static int texturePadding = 4;
        private static int heightAdjust = 4;
        private static int textureAdjust = -3;

        public void Reset()
        {
            notes.Clear();
        }

        public void AddNote(Texture2D texture, string text, SpriteFont spriteFont)
        {            
            InstructionNote note = new InstructionNote();
            note.texture = texture;
            note.text = text;
            note.textSize = spriteFont.MeasureString(text);

            notes.Add(note);
        }

        public void CalculateSize(Rectangle targetRect)
        {
            Vector2 size = Vector2.Zero;
            int count = notes.Count;
            InstructionNote note;
            for (int i = 0; i < count; i++)
            {
                note = notes[i];
                size.X += note.textSize.X;
                size.X += note.texture.Width;
                size.X += texturePadding;
                // The row height is the tallest text or icon among all notes.
                if (note.textSize.Y > size.Y)
                {
                    size.Y = note.textSize.Y;
                }
                if (note.texture.Height > size.Y)
                {
                    size.Y = note.texture.Height;
                }
            }
            Vector2 pos = Vector2.Zero;
            // The row is centred horizontally. A rectangle at x 100 that is 600 wide, holding a
            // 400-wide row, starts the row at 200.
            pos.X = targetRect.X + (targetRect.Width - size.X) / 2;
            // The row's centre line is half the row height above the rectangle's bottom, moved
            // down by heightAdjust. Icons and text are each centred on this line.
            pos.Y = targetRect.Y + targetRect.Height - size.Y / 2 + heightAdjust;

            for (int i = 0; i < count; i++)
            {
                note = notes[i];
                note.texturePos.X = pos.X;
                // Each icon is centred on the line and then raised by 3 pixels through
                // textureAdjust.
                note.texturePos.Y = pos.Y - note.texture.Height / 2 + textureAdjust;
                note.textPos.X = pos.X + note.texture.Width + texturePadding;
                note.textPos.Y = pos.Y - note.textSize.Y / 2;
                // The next note moves on by icon, padding and text width, as the row was measured.
                pos.X += note.texture.Width;
                pos.X += texturePadding;
                pos.X += note.textSize.X;
            }
        }

        /// <summary>
        /// Scale is applied around each item's own top-left corner, while positions come from the
        /// unscaled layout. A scale other than 1 therefore resizes the items without moving them.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont, Color textureColor, Color textColor, float scale)
        {
            int count = notes.Count;
            InstructionNote note;
            for (int i = 0; i < count; i++)
            {
                note = notes[i];
                spriteBatch.Draw(note.texture, note.texturePos, null, textureColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(spriteFont, note.text, note.textPos, textColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }
        }
    }
}
