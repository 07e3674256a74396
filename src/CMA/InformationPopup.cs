/*
 * Popup that types out a list of strings one character at a time, with a beep per character.
 * SetStringList must be called before Reset, because Reset reads the list's Count. Update moves
 * the line and character cursors forward. Draw shows every finished line in full, then the current
 * line up to the cursor. Once the cursor passes the last line, the cancel input closes the popup.
 */
using System.Collections.Generic;
using ObmeDor.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace ObmeDor.CMA
{
    public class InformationPopup : PopUpMenu
    {
        List<string> stringList;
        int numLines;
        int line;
        int charPos;
        int lastChar;

        float charTimer;
        float charTimeout = 0.3f;

        bool bLineTimer;
        float lineTimer;
        float lineTimeout = 0.5f;

        SoundEffect beep;

        public InformationPopup()
            : base("InformationPopup", "Information")
        {
            // The popup is a 700 by 512 rectangle centred on screen. Draw places its text relative
            // to this rectangle.
            SetTargetRectCentered(700, 512);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.A, "Display All Text  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Done");
        }

        public void SetStringList(List<string> newStringList)
        {
            stringList = newStringList;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // The sound must be loaded here before any Update call, because PlayBeep uses it
            // without a null check.
            beep = TransitionScreen.game.Content.Load<SoundEffect>("audio/intro/CMA Beep 2");
        }

        public override void Reset()
        {
            base.Reset();
   
            numLines = stringList.Count;
            line = -1;
            NextLine();
        }
        void NextLine()
        {
            // On the last line, only the line index moves. That makes line equal numLines, which
            // both Update and Draw treat as done.
            if (line < (numLines -1) )
            {
                line++;
                charPos = 0;
                lastChar = stringList[line].Length;
                charTimer = 0;
            }
            else
            {
                line++;
            }
            bLineTimer = false;
            lineTimer = 0;

        }
        void PlayBeep()
        {
            beep.Play(GameData.audioManager.menuVolume, 0, 0);
        }

        public override void Update(float timeSeconds)
        {
            base.Update(timeSeconds);

            if (line < numLines)
            {
                // if waiting on timer, countdown
                if (bLineTimer)
                {
                    lineTimer += timeSeconds;
                    if (lineTimer > lineTimeout)
                    {
                        bLineTimer = false;
                    }
                }                    
                else
                {
                    charTimer += timeSeconds;
                    // Resetting to zero discards any overshoot, so each character takes slightly
                    // more than 0.3 s. A 10-character line needs 11 ticks, about 3.3 s and 11
                    // beeps, because charPos must exceed the length before NextLine runs.
                    if (charTimer > charTimeout)
                    {
                        charTimer = 0;
                        charPos++;
                        PlayBeep();
                        if (charPos > lastChar)
                        {
                            NextLine();                         
                        }
                    }
                }

                // allow user to skip
                if (TransitionScreen.game.gameInput.MenuSelect)
                {
                    // Jumping to numLines makes Draw's loop print every line in full. Returning
                    // skips the cancel check until the next frame.
                    line = numLines; // flag to stop all drawing
                    return;
                }
            }
            // show menu buttons
            else
            {
                if ( TransitionScreen.game.gameInput.MenuCancel == true )
                {
                    ExitScreen();
                }

            }
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);
            float t = GetTransitionValue();

            if (t == 0)
                return;

            // The transition value scales the alpha, so a t of 0.5 gives an alpha of 127.
            byte a = (byte)(255 * t);

            Color c = Color.White;
            c.A = a;

            int numLines = stringList.Count;
            Vector2 pos = new Vector2(targetRect.X + 32, targetRect.Y + 48);
            SpriteFont font = mediumFont;
            TransitionScreen.game.spriteBatch.Begin();
            for (int i = 0; i < line; i++)
            {
                TransitionScreen.game.spriteBatch.DrawString(font, stringList[i], pos, c);
                pos.Y += font.LineSpacing;
            }
            if (line < numLines)
            {
                // charPos stays within the line's length here, because Update calls NextLine in
                // the same tick that charPos passes the length.
                string s = stringList[line].Substring(0, charPos);
                TransitionScreen.game.spriteBatch.DrawString(font, s, pos, c); 
            }

            TransitionScreen.game.spriteBatch.End();
        }
    }
}
