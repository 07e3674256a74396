using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Shadows;

namespace ObmeDor.Engine
{
	/// <summary>
	/// The system popup is a sub-class of PopUpMenu and is used for popup screens where the message on the screen is generally of a system variety (e.g. controller 1 has been disconnected).
	/// </summary>
	public class SystemPopup : PopUpMenu
	{
		/// <summary>
		/// Index 0 is the general title; player index i maps to i + 1.
		/// </summary>
		string[] titles = new string[]
		{
			"System Message",
			"Controller 1",
			"Controller 2",
			"Controller 3",
			"Controller 4"
		}; // The list of titles for the system popup - a general title followed by one per controller.

		private int messageIndex; // The current message index, which directly relates to the local 'messages' member variable. The message index is determined in the SetMessage method.
		Vector2 messagePos; // The message position on the screen, which gets set in the SetTargetRect method.
		private string[] messages = new string[]
		{
			// No storage device connected
			"You have declined to select a storage device.\n" +
			"Saving will be disabled.",

			// Storage device was disconnected
			"The storage device was disconnected.\n" +
			"Saving will be disabled.",

			// Can't buy content.
			"You need to be signed in to purchase content.",

			// Can't buy content for different reason.
			"You do not have permission to purchase content.",

			// Please reconnect controller.
			"Please reconnect controller(s) to continue."
		}; // The list of messages that are possible given the type of system warning popup.

		/// <summary>
		/// This function creates a new instance of the system popup screen object.
		/// </summary>
		public SystemPopup () : base("SystemPopup", "System Message")
		{
			// Replaces the default Select/Back instructions with Back only.
			this.SetTargetRectCentered(800, 400);

			this.ResetGamePadInstruction();
			this.AddGamePadInstruction(EGamePadTextureID.B, "Back");
		}

		/// <summary>
		/// This function is called when the screen system receives a transition call to this screen and calculates a new target rectangle.
		/// </summary>
		/// <param name="newTargetRect">The new target rectangle.</param>
		public override void SetTargetRect (Rectangle newTargetRect)
		{
			base.SetTargetRect (newTargetRect);

			// This messagePos hides QuickMenu's field of the same name, so it is set here rather
			// than through SetPositions.
			messagePos = new Vector2(targetRect.X + 32, targetRect.Y + 64);
		}

		/// <summary>
		/// This function sets the current system popup message from the given warning and the title from the given player index.
		/// </summary>
		/// <param name="warning">The enumerated value for the popup reason and warning message.</param>
		/// <param name="playerIndex">The controller index, or -1 for a general system message.</param>
		public void SetMessage (SystemWarning warning, int playerIndex)
		{
			// The enum value is used directly as the index into messages, so the SystemWarning
			// order must match the array order.
			messageIndex = (int) warning;
			// Player index -1 selects the general title, and 0 to 3 select the controller titles.
			// Anything outside -1 to 3 throws.
			this.SetTitle(titles[playerIndex + 1]);
		}

		/// <summary>
		/// This function is called when a popup pertaining to screen logic is exited, and is bound to the 'B' button on the gamepad.
		/// </summary>
		public override void ExitScreen ()
		{
			game.screenSystem.CloseSystemPopup();
		}

		/// <summary>
		/// This function is the system popup's update call, where a screen performs any user-specified behavior, every single frame.
		/// </summary>
		/// <param name="timeSeconds">The time in seconds since the last update call.</param>
		public override void Update (float timeSeconds)
		{
			base.Update(timeSeconds);

			// MenuCancel also closes the popup, in addition to the B/Back handling in QuickMenu,
			// which only runs while a selection exists.
			if(game.gameInput.MenuCancel)
			{
				this.ExitScreen();
			}
		}

		/// <summary>
		/// This function is the popup 'draw' call that defines al rendering across every frame for any popup screen (subclass of QuickMenu).
		/// </summary>
		/// <param name="totalSeconds">The last frame's total rendering update time in seconds.</param>
		public override void Draw (float totalSeconds)
		{
			base.Draw(totalSeconds);

			float value = this.GetTransitionValue();
			if(value == 0.0f)
			{
				return;
			}

			Color textColor = this.textColor;
			byte textAlpha = (byte) (255 * value);
			textColor.A = textAlpha;

			game.spriteBatch.Begin();

			// Drawn at full size in mediumFont, so the fade here is alpha only, with no scaling.
			game.spriteBatch.DrawString(mediumFont, messages[messageIndex], messagePos, textColor);

			game.spriteBatch.End();
		}

	} // end class SystemPopup
} // end namespace ObmeDor.Engine
