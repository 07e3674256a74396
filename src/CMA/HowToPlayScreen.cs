/*
 * Shows the game manual one page at a time inside a centred popup, drawing the lines that
 * GameData.manualTextData holds for the current page. Left and right input step the page through
 * SetCurrentPage, which clamps it to the pages that exist. Cancel hands control back to the
 * HowToPlayContents popup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;


namespace ObmeDor.CMA
{
	public class HowToPlayScreen : PopUpMenu
	{
		int currentPage;
		Vector2 pagePos;

		public HowToPlayScreen()
			: base("HowToPlay", "How To Play")
		{
			SetTargetRectCentered(1000, 544);

			ResetGamePadInstruction();
			AddGamePadInstruction(EGamePadTextureID.DPad, "Navigate  ");
			AddGamePadInstruction(EGamePadTextureID.B, "Back ");

			pagePos = new Vector2(targetRect.X + (targetRect.Width / 2), targetRect.Y + MenuScreen.titleSmallFontOffsetY);
		}

		public void SetCurrentPage(int page)
		{
			currentPage = page;
			// Pages are counted from the first dimension of manualTextData, so with 5 pages a
			// request for page 7 becomes 4 and a request for -1 becomes 0.
			int maxPage = GameData.manualTextData.GetLength(0) - 1;
			
			if (currentPage < 0)
			
			{
				currentPage = 0;
			}
			if (currentPage > maxPage)
			{
				currentPage = maxPage;
			}
		}

		public override void ExitScreen()
		{
			HowToPlayContents howToContents = (HowToPlayContents)game.screenSystem.GetScreen(CMAScreens.HowToPlayContents);
			// The contents screen's previous-menu value is read before ShowPopup and written back
			// after it, so that screen keeps the value it had whatever the call does.
			String prevMenu = howToContents.GetPreviousMenu();
			game.screenSystem.ShowPopup(CMAScreens.HowToPlayContents);
			howToContents.SetPreviousMenu(prevMenu);
		}

		public override void Update(float totalSeconds)
		{
			base.Update(totalSeconds);

			if (game.gameInput.MenuLeft)
			{
				SetCurrentPage(--currentPage);
			}
			if (game.gameInput.MenuRight)
			{
				SetCurrentPage(++currentPage);
			}

			if (game.gameInput.MenuCancel)
			{
				ExitScreen();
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

			int numLines = GameData.manualTextData[currentPage].stringList.Count;

			Vector2 position = new Vector2(targetRect.X + 32, targetRect.Y + 48);
			SpriteFont font = mediumFont;

			game.spriteBatch.Begin();
			for (int j = 0; j < numLines; j++)
			{
				// The transition value is also passed as the text scale, so the page grows and
				// shrinks with the popup's transition.
				game.spriteBatch.DrawString(font, GameData.manualTextData[currentPage].stringList[j], position, Color.White, 0, Vector2.Zero, transitionValue, SpriteEffects.None, 0);
				position.Y += font.LineSpacing;
			}

			game.spriteBatch.End();
		}
	}
}
