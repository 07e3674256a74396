/*
 * Types out a list of instruction lines like a terminal: each character appears after a fixed
 * delay with a beep, and a finished line makes way for the next. SetStringList has to be called
 * before Reset, because Reset reads the list's count and starts the first line. Select reveals
 * everything at once, and cancel only closes the popup once every line is shown.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	public class TrainingPopup : PopUpMenu
	{
		List<string> stringList;
		int numLines;
		int line = 0;
		int charPos = 0;
		int lastChar = 0;
		float charTimer = 0.0f;
		float charTimeout = 0.3f;
		bool bLineTimer = false;
		float lineTimer = 0.0f;
		float lineTimeout = 0.5f;

		SoundEffect beep;

		public TrainingPopup()
			: base ("TrainingPopup", "Training Instruction")
		{
			SetTargetRectCentered(1024, 576);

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
			beep = game.Content.Load<SoundEffect>("audio/intro/CMA Beep 2");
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
			if (line < (numLines - 1))
			{
				line++;
				charPos = 0;
				lastChar = stringList[line].Length;
				charTimer = 0.0f;
			}
			else
			{
				line++;
			}

			bLineTimer = false;
			lineTimer = 0.0f;
		}

		void PlayBeep()
		{
			const float pitch = 0.0f;
			const float pan = 0.0f;
			beep.Play(GameData.audioManager.menuVolume, pitch, pan);
		}

		public override void Update(float timeSeconds)
		{
			base.Update(timeSeconds);

			if (line >= numLines)
			{
				if (game.gameInput.MenuCancel)
				{
					ExitScreen();
				}
				return;
			}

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

				if (charTimer > charTimeout)
				{
					charTimer = 0.0f;
					charPos++;
					PlayBeep();
					// A line ends one tick after its last character shows. For "Hi" the ticks show
					// "H", then "Hi", then charPos 3 exceeds 2 and the next line starts, with a
					// beep on every tick.
					if (charPos > lastChar)
					{
						NextLine();
					}
				}
			}

			if (game.gameInput.MenuSelect)
			{
				// Setting line to numLines makes Draw print every line in full and puts Update
				// into the wait-for-cancel branch.
				line = numLines;
			}
		}

		public override void Draw(float totalSeconds)
		{
			base.Draw(totalSeconds);

			float transitionValue = GetTransitionValue();
			if (transitionValue == 0)
			{
				return;
			}

			byte alpha = (byte)(transitionValue * 255);
			Color overlayColor = Color.White;
			overlayColor.A = alpha;

			int numLines = stringList.Count;

			Vector2 position = new Vector2(targetRect.X + 32, targetRect.Y + 48);
			SpriteFont font = mediumFont;

			game.spriteBatch.Begin();

			for (int j = 0; j < line; j++)
			{
				game.spriteBatch.DrawString(font, stringList[j], position, Color.White);
				position.Y += font.LineSpacing;
			}


			if (line < numLines)
			{
				string draw_string = stringList[line].Substring(0, charPos);
				game.spriteBatch.DrawString(font, draw_string, position, Color.White);
			}

			game.spriteBatch.End();
		}
	}
}
