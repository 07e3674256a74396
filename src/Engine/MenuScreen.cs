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
	/// MenuScreen is the parent class for all menu derived screens. This class is derived from
	/// PlayScreen.
	/// </summary>
	public class MenuScreen : PlayScreen
	{
		/// <summary>
		/// The small default title font offset on the X axis relative to the menu screen's target rectangle.
		/// </summary>
		public static int titleSmallFontOffsetX = 16;

		/// <summary>
		/// The small default title font offset on the Y axis relative to the menu screen's target rectangle.
		/// </summary>
		public static int titleSmallFontOffsetY = 1;

		/// <summary>
		/// The medium default title font offset on the Y axis relative to the menu screen's target rectangle.
		/// </summary>
		public static int titleMedFontOffsetY = 0;

		protected Vector2 titlePos; // The menu screen's position for the curent title in the given small font scheme.
		private string title; // The menu screen's current screen title text. This generally displays along the top of the menu screen.
		private GamePadInstruction gamePadInstruction; // The gamepad instructions to display along the bottom of the menu.
		protected float menuTime; // The time that the menu has been accessed.

		/// <summary>
		/// This function creates a new menu screen.
		/// </summary>
		public MenuScreen()
		{
			// Must exist before SetTargetRectCentered, because the MenuScreen override sizes these
			// instructions. The base constructor has already run the virtual SetTargetRect before
			// this line.
			gamePadInstruction = new GamePadInstruction();

			// 1024x576 centred in 1280x720 gives a target rect at (128, 72).
			this.SetTargetRectCentered(1024, 576);
			this.ResetGamePadInstruction();
			this.AddGamePadInstruction(EGamePadTextureID.A, "Select  ");
			this.AddGamePadInstruction(EGamePadTextureID.B, "Back");
		}

		/// <summary>
		/// This function resets the current menu screen (i.e. set the screen up so that it's starting from fresh).
		/// </summary>
		public override void Reset ()
		{
			base.Reset();

			menuTime = 0.0f;
		}

		/// <summary>
		/// This function sets the next screen title to the given text.
		/// </summary>
		/// <param name="text">The given title text to display.</param>
		public void SetTitle (string text)
		{
			title = text;
		}

		/// <summary>
		/// Sets the target rect to a certain size and positions it at center.
		/// </summary>
		/// <param name="width">The new width.</param>
		/// <param name="height">The new height.</param>
		public override void SetTargetRectCentered (int width, int height)
		{
			base.SetTargetRectCentered(width,height);

			// Instruction layout depends on the target rect, so it is recomputed whenever the rect
			// is recentred.
			gamePadInstruction.CalculateSize(targetRect);
		}

		/// <summary>
		/// Removes all of the game pad instructions on the bottom of the menu.
		/// </summary>
		public void ResetGamePadInstruction ()
		{
			gamePadInstruction.Reset();
		}

		/// <summary>
		/// This function adds a game pad instruction to the end of the list of instructions displayed along the bottom of the menu.
		/// </summary>
		/// <param name="id">The game pad instruction button texture ID.</param>
		/// <param name="text">The given instruction text to display.</param>
		public void AddGamePadInstruction (EGamePadTextureID id, string text)
		{
			Texture2D gamePadTex = TransitionScreen.gamePadTextures.GetTexture(id);
			gamePadInstruction.AddNote(gamePadTex, text, TransitionScreen.mediumFont);
			// Recomputed after every note, so the layout always covers the full list.
			gamePadInstruction.CalculateSize(targetRect);
		}

		/// <summary>
		/// This function is called when the screen system receives a transition call to this screen and calculates a new target rectangle.
		/// </summary>
		/// <param name="newTargetRect">The new target rectangle.</param>
		public override void SetTargetRect (Rectangle newTargetRect)
		{
			base.SetTargetRect(newTargetRect);

			// The title sits at a fixed offset from the top-left corner of the target rect and
			// moves with it.
			titlePos = new Vector2(targetRect.X + titleSmallFontOffsetX, targetRect.Y + titleSmallFontOffsetY);
		}

		/// <summary>
		/// This function is the menu screen's update called by the screen system. All logic that needs to be run every frame on a menu screen should happen here.
		/// </summary>
		/// <param name="timeSeconds">The time in seconds since the last Update call.</param>
		public override void Update (float timeSeconds)
		{
			base.Update(timeSeconds);

			// Counts time since the screen was reset, or since the last selection change in
			// QuickMenu. It drives the pulse of the selected item.
			menuTime += timeSeconds;
		}

		/// <summary>
		/// A default menu screen assumes that we want to be able to see transition screens everywhere.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last Draw call.</param>
		public override void Draw (float totalSeconds)
		{
			base.Draw(totalSeconds);

			float value = this.GetTransitionValue();
			// A fully faded-out menu skips its own sprite batch. The shared screen has already
			// been drawn by base.Draw.
			if(value == 0.0f)
			{
				return;
			}

			Color textColor = Color.Black;
			// Alpha and scale both follow the fade, so text grows from nothing as it fades in.
			// Example: value 0.5 gives alpha 127 and half scale.
			byte textAlpha = (byte) (255 * value);
			textColor.A = textAlpha;

			// SaveStateMode.SaveState restores device state after End, so this pass leaves the
			// device state as it found it for later 3D rendering.
			game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			
			// Draw title?
			if(title != null)
			{
				textColor = new Color(0,0,0,textAlpha);
				
				game.spriteBatch.DrawString(smallFont, title, titlePos, textColor, 0.0f, Vector2.Zero, value, SpriteEffects.None, 0.0f);
			}

			// Draw Game Pad Instructions?
			textColor = new Color(0,0,0,textAlpha);
			Color glowColor = new Color (255,255,255,textAlpha);
			gamePadInstruction.Draw(game.spriteBatch, mediumFont, glowColor, textColor, value);

			game.spriteBatch.End();
		}
	} // end class MenuScreen
} // end ObmeDor.Engine namespace
