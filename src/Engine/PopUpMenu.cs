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
	/// The pop-up menu is a subclass of QuickMenu, and is generally used when a quick menu needs a background behind it, and a shadowed texture behind that.
	/// </summary>
	public class PopUpMenu : QuickMenu
	{
		protected string prevMenu; // The previous menu name, which gets overridden in the screens that derive from PopUpMenu.

		/// <summary>
		/// The popup menu constructor defines a new object with the given string name and menu title, which will display if defined (by default it is defined).
		/// </summary>
		/// <param name="name">The menu name.</param>
		/// <param name="title">The Menu title.</param>
		public PopUpMenu (string name, string title) : base(name, title)
		{}

		/// <summary>
		/// This function sets the previous menu screen, in case the user is not within a HUD-related popup.
		/// </summary>
		/// <param name="newPrevMenu">The previous menu screen.</param>
		public void SetPreviousMenu(string newPrevMenu)
		{
			prevMenu = newPrevMenu;
		}

		/// <summary>
		/// This function gets the previous menu screen, in case the user is not within a HUD-related popup.
		/// </summary>
		/// <returns>The previous menu screen as a string.</returns>
		public string GetPreviousMenu()
		{
			return prevMenu;
		}

		/// <summary>
		/// This function is called when a popup screen is exited (e.g. back button or circle is pressed).
		/// </summary>
		public override void ExitScreen ()
		{
			// Back reopens the popup named by prevMenu. Subclasses must set it before this popup
			// can be exited.
			game.screenSystem.ShowPopup(prevMenu); // From exit, we just need to go back to previous screen
		}

		/// <summary>
		/// This function is the popup 'draw' call that defines al rendering across every frame for any popup screen (subclass of QuickMenu).
		/// </summary>
		/// <param name="totalSeconds">The last frame's total rendering update time in seconds.</param>
		public override void Draw (float totalSeconds)
		{
			// The current popup keeps a constant half-opaque backing (0x80). Other popups fade
			// their backing up to 0xe6 with their transition.
			byte textAlpha = (byte) 0x80;
			Color backingColor;

			if(this != game.screenSystem.GetCurrPopup())
			{
				textAlpha = (byte) (0xe6 * this.GetTransitionValue());
			}

			backingColor = new Color(Color.Black.R, Color.Black.G, Color.Black.B, textAlpha);
			game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			// The backing covers the whole preferred back buffer, not just the target rect, so the
			// screens behind are dimmed.
			game.spriteBatch.Draw(fadeTexture, new Rectangle(0,0,game.graphics.PreferredBackBufferWidth, game.graphics.PreferredBackBufferHeight), backingColor);
			game.spriteBatch.End ();

			textAlpha = (byte)(255 * this.GetTransitionValue());

			// Writes the fade alpha into the fields that QuickMenu.Draw reads. The faded colour
			// for non-selectable items is not updated here.
			textColor = new Color(textColor.R, textColor.G, textColor.B, textAlpha);
			selTextColor = new Color(selTextColor.R, selTextColor.G, selTextColor.B, textAlpha);

			base.Draw(totalSeconds);
		} // end method draw

		/// <summary>
		/// LoadContent call to make sure that the popout menu screen does not actually bring in any content.
		/// </summary>
		public override void LoadContent ()
		{
			base.LoadContent();
			// Cleared after loading so that popups draw no background over the screen beneath
			// them.
			background = null;
		}

	} // end class PopUpMenu
} // end namespace ObmeDor.Engine
