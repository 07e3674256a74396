using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	/// <summary>
	/// Shared yes/no popup; callers set the message and callbacks each time before showing it.
	/// </summary>
	public class ConfirmationPopupMenu : PopUpMenu
	{
		public delegate void ConfirmationSelectionFunction(int controllerIndex);
		private ConfirmationSelectionFunction yesFunction;
		private ConfirmationSelectionFunction noFunction;

		public ConfirmationPopupMenu() : base("ConfirmationPopupMenu", "Confirmation")
		{
			// Call after base constructor because we already set a default, so we want to override it.
			SetTargetRect(new Rectangle(192, 160, 896, 400));

			SetNoFunction(null);

			ResetGamePadInstruction();
			AddGamePadInstruction(EGamePadTextureID.A, "Select  ");
			AddGamePadInstruction(EGamePadTextureID.B, "Cancel");
		}

		public override void InitMenu()
		{
			// No is added first so the reset selection lands on No, making the cautious choice the
			// default.
			AddMenuItem("No", NoMenuItem);
			AddMenuItem("Yes", YesMenuItem);
		}
		public override void Reset()
		{
			// Reset to first menu item.
			ResetSelection();

			base.Reset();
		}

		public override void ExitScreen()
		{
			// If user presses back button, do the same as if user selected No.
			NoMenuItem();
		}

		public void SetYesFunction(ConfirmationSelectionFunction yesFunction)
		{
			this.yesFunction = yesFunction;
		}

		public void SetNoFunction(ConfirmationSelectionFunction noFunction)
		{
			this.noFunction = noFunction;
		}

		/// <summary>
		/// The popup is closed before the callback runs, so a callback may open another popup or
		/// screen without it being hidden again. A null callback just closes the popup.
		/// </summary>
		public void YesMenuItem()
		{
			TransitionScreen.game.screenSystem.ShowPopup(null);
			if(yesFunction != null)
			{
				yesFunction(currControllerIndex);
			}
		}

		public void NoMenuItem()
		{
			TransitionScreen.game.screenSystem.ShowPopup(null);
			if(noFunction != null)
			{
				noFunction(currControllerIndex);
			}
		}
	}
}
