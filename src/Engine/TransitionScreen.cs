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
	/// The TransitionScreen class is the base screen object that gets activated by the ScreenSystem. 
	/// Each screen will receive its update and draw calls when active.
	/// The direct subclass of TransitionScreen is the PlayScreen, from which the MenuScreen derives. 
	/// </summary>
	public class TransitionScreen
	{
		protected SpriteFont font; // Font used by the current screen for writing any game text.
     	protected SharedScreen sharedScreen; // The current shared screen within the screen system. Shared between screens.
		protected Rectangle targetRect; // The target screen rectangle used by the screen system. This is the rectangle that contains the screen's logic, usually the playable area.

		public static SpriteFont defaultFont;// Default font; each screen normally has a respective font assigned to it.
		public static SpriteFont defaultMenuFont;// Default font used for menu selections.
    	public static Rectangle defaultTargetRect = new Rectangle(0,0,1280,720); // Default target screen rectangle used by the transition screen - all screen logic is rendered within this rectangle.
		public static float defaultTransTime = 0.1f; // Default transition time (how long the transition takes from screen to screen), used by the ScreenSystem. This parameter can be set on the ScreenSystem level or it can be overridden for a specific transition - this is the default if not.
		public static SharedScreen globalSharedScreen; // Global shared content screen that can persist between screens.
		public static SharedScreen globalSharedPopup; // A shared popup screen.
		public static SharedScreen globalSharedSystemPopup; // A shared system popup screen.
     	public static SpriteFont smallFont; // Small font - used by various screens to render text on the screen.
     	public static SpriteFont mediumFont; // Medium font - used by various screens to render text on the screen.
     	public static SpriteFont largeFont; // Large font - used by various screens to render text on the screen.
		public static GamePadTextures gamePadTextures; // The gamepad textures - used by the HUD and screen system.
   		public static Texture2D fadeTexture; // The global fade texture - this is used by all screens to render a fade on the screen.
		public static GameEngine game; // The game engine singleton.

		public float loadTime; // The time that this transition screen took to load its content in seconds.
		public int loadWeight; // The size of this screen when loading is taken into account. A larger number means it uses up a larger portion of the loading screen progress bar.
		public Texture2D background; // The source background image to be rendered behind all of the components on a singled transition screen. The background image should be the full screen size, or 1280 x 720 to fill the viewport. This member can also be left null on a specific screen in which case no background image will be drawn.

		private TransitionData transition; // Transition variables.
		private TransitionDataPrivate transPrivate; // Transition variables used by transition base class internals - should not be set externally.

		public TransitionScreen()
		{
			// A screen that has never started a transition reports fully shown (1.0), so it draws
			// before the first StartTransition call.
			transPrivate.value = 1.0f;
			
			this.SetTargetRect(defaultTargetRect);

			loadWeight = 1;
		}

		/// <summary>
		/// This function resets the current transition screen (i.e. set the screen up so that it's starting from fresh).
		/// </summary>
		public virtual void Reset ()
		{
			// Every reset replays a fade-in of the default length with no completion callback.
			this.StartTransition(defaultTransTime,ETransitionType.In,null);
		}

		/// <summary>
		/// Sets the default font. Override to load content resources e.g. 
		/// <itemizedlist>
		/// <listitem><para> textures,</para></listitem>
		/// <listitem><para> shaders,</para></listitem>
		/// <listitem><para> fonts,</para></listitem>
		/// <listitem><para> sound effects,</para></listitem>
		/// <listitem><para> music tracks</para></listitem>
		/// </itemizedlist>
		/// </summary>
		public virtual void LoadContent ()
		{
			this.SetFont(defaultFont);
		}

		/// <summary>
		/// Sets the target rect to a certain size and positions it at center.
		/// </summary>
		/// <param name="width">The new width.</param>
		/// <param name="height">The new height.</param>
		public virtual void SetTargetRectCentered (int width, int height)
		{
			// Centres against the fixed 1280x720 layout, not the live viewport; e.g. 1024x576
			// gives x = 128, y = 72. A size larger than the layout gives a negative origin.
			int x = (1280 - width) / 2;
			int y = (720 - height) / 2;

			this.SetTargetRect(new Rectangle(x,y,width,height));
		}

		/// <summary>
		/// This method is called when the screen system receives a transition call to this screen and calculates a new target rectangle.
		/// </summary>
		/// <param name="newTargetRect">The new target rectangle.</param>
		public virtual void SetTargetRect (Rectangle newTargetRect)
		{
			targetRect = newTargetRect;
		}

		/// <summary>
		/// Accessor function to get the current target rectangle.
		/// </summary>
		/// <returns>The current target rectangle as a Rectangle.</returns>
		public Rectangle GetTargetRect ()
		{
			return targetRect;
		}

		/// <summary>
		/// This function sets the current font and brings the caller-specified font into TransitionScreen's address space.
		/// </summary>
		/// <param name="spriteFont">The new font.</param>
		public virtual void SetFont (SpriteFont spriteFont)
		{
			font = spriteFont;
		}

		/// <summary>
		/// This function sets the current background and uses the caller-specified background.
		/// </summary>
		/// <param name="tex">The new background.</param>
		public virtual void SetBackground(Texture2D tex)
		{
			background = tex;
		}

		/// <summary>
		/// This function is called in ScreenSystem when a screen is closed.
		/// </summary>
		public virtual void ScreenClosed ()
		{
		}

		/// <summary>
		/// This function sets the shared screen within the screen system. It's generally the global shared screen.
		/// </summary>
		/// <param name="newSharedScreen">The new shared screen.</param>
		public virtual void SetSharedScreen(SharedScreen newSharedScreen)
		{
			sharedScreen = newSharedScreen;
		}

		/// <summary>
		/// This function starts the transition in the given direction.
		/// </summary>
		/// <param name="transitionTime">The transition time.</param>
		/// <param name="dir">The transition direction.</param>
		/// <param name="func">The function to call at the end of the transition.</param>
		public void StartTransition(float transitionTime, ETransitionType dir, TransitionCompleteFunction func)
		{
			// The callback is stored before the zero-length step below, so a transition time of
			// zero or less finishes and fires it inside this call.
			transition.bActive = true;
		 	transition.transitionCompleteFunc = func;
				
				transPrivate.currTime = 0.0f;
				transPrivate.endTime = transitionTime;
				transPrivate.direction = dir;

				// Any direction other than In or Out keeps the start and end values of the
				// previous transition.
				switch(dir)
				{
					case ETransitionType.In:
						transPrivate.startValue = 0.0f;
						transPrivate.endValue = 1.0f;
						break;
					case ETransitionType.Out:
						transPrivate.startValue = 1.0f;
						transPrivate.endValue = 0.0f;
						break;
				}

				// Applies the start value right away, so the first draw after this call never
				// shows the value left by the previous transition.
				this.ForceUpdateTransition(0.0f);
		}

		public virtual void SetNewTrialModeState(bool bNewTrialModeState)
		{
		}

		/// <summary>
		/// This function is the transition screen's update called by the screen system. All logic that needs to be run every frame on a transition screen should happen here.
		/// </summary>
		/// <param name="timeSeconds">The time in seconds since the last Update call.</param>
		public virtual void Update (float timeSeconds)
		{
			// The shared screen is updated every frame, here or, during a fade-in, by
			// UpdateTransition, not both.
			if(sharedScreen != null && !(transition.bActive && transPrivate.direction == ETransitionType.In))
			{
				sharedScreen.Update(timeSeconds);
			}

			if(transition.bActive == true)
			{
				this.UpdateTransition(timeSeconds);
			}
		}

		/// <summary>
		/// This function is called from the main screen update to return whether or not a screen is currently within a transition screen - includes shared screen transitions.
		/// </summary>
		public virtual bool IsTransitioning()
		{
			bool isTransitioning = false;

			if(sharedScreen != null)
			{
				isTransitioning = sharedScreen.IsTransitioning();
			}

			// A screen counts as transitioning while its own fade runs or while its shared screen
			// is still transitioning.
			return transition.bActive || isTransitioning;
		}

		/// <summary>
		/// Advances the linear fade. When the end time is reached the value snaps to the end value
		/// and the callback runs once, because bActive is cleared first. Example: end time 0.1 s,
		/// 0.05 s elapsed, fading in: value = 0 + 1 * 0.5 = 0.5.
		/// </summary>
		private void ForceUpdateTransition(float totalSeconds)
		{
			transPrivate.currTime += totalSeconds;
		
			// Uses >= so that a zero end time completes here and never reaches the division below.
			if(transPrivate.currTime >= transPrivate.endTime)
			{
				// Cleared before the callback, so a callback that calls StartTransition again
				// starts a fresh transition that this method does not overwrite.
				transition.bActive = false;
			  	transPrivate.value = transPrivate.endValue;

				if(transition.transitionCompleteFunc != null)
				{
					transition.transitionCompleteFunc();
				}
			}
			else
			{
				float normTime = transPrivate.currTime / transPrivate.endTime;
				float inc = transPrivate.endValue - transPrivate.startValue;
				transPrivate.value = transPrivate.startValue + (inc * normTime);
			}
		}

		/// <summary>
		/// This function is called every frame to update the transition - necessary even for the screen's default state.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last Update call.</param>
		public virtual void UpdateTransition (float totalSeconds)
		{
			// If the next screen is a shared screen state, then some stuff has to happen.
			if(transPrivate.direction == ETransitionType.In && sharedScreen != null)
			{
				sharedScreen.Update(totalSeconds);

				if(sharedScreen != null && sharedScreen.IsTransitioning())
				{
					return;
				}
			}

			if(transition.bActive == true)
			{
				this.ForceUpdateTransition(totalSeconds);
			}
			else
			{
				if(transPrivate.direction == ETransitionType.Out && sharedScreen != null)
				{
					sharedScreen.Update(totalSeconds);

					if(sharedScreen != null)
					{
						sharedScreen.IsTransitioning();
					}
				}
			}
		}

		/// <summary>
		/// This function is Draw call for every frame for the current screen. This is the main drawing call and what is used to render the screen in its default state.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last Draw call.</param>
		public virtual void Draw (float totalSeconds)
		{
			if(sharedScreen != null)
			{
				sharedScreen.Draw(game.spriteBatch);
			}
		}

		/// <summary>
		/// This function is called every frame to draw the transition - necessary even for the screen's default state.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last DrawTransition call.</param>
		public virtual void DrawTransition (float totalSeconds)
		{
			// During a transition the shared screen is drawn here as well as in Draw.
			if(sharedScreen != null && sharedScreen.IsTransitioning())
			{
				sharedScreen.Draw(game.spriteBatch);
			}
		}

		/// <summary>
		/// This function is a Draw call that occurs after the transition Draw call every frame to render on top of transition related stuff.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last DrawLast call.</param>
		public virtual void DrawLast (float totalSeconds)
		{
			if(sharedScreen != null)
			{
				sharedScreen.DrawLast(game.spriteBatch);
			}
		}

		/// <summary>
		/// This function returns a scalar value from 0 - 1 that describes how far the transition is along.
		/// </summary>
		/// <returns>A float that ranges from 0 - 1.</returns>
		public float GetTransitionValue ()
		{
			return transPrivate.value;
		}

		/// <summary>
		/// Handy helper function to draw a centered string with the given text at the given y position, using the current font.
		/// </summary>
		/// <param name="text">The given text to draw.</param>
		/// <param name="y">The specified Y position.</param>
		/// <param name="textColor">The color of the text.</param>
		public void DrawCenteredString(string text, int y, Color textColor)
		{
			// Centres horizontally on the live viewport width, but places the text half its height
			// below y, not centred on y.
			Vector2 textsize = font.MeasureString(text);
			Vector2 textpos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width/2 - textsize.X/2f, y + textsize.Y/2f);
			game.spriteBatch.DrawString(font, text, textpos, textColor);
		}

		/// <summary>
		/// Handy helper function to draw a centered string with the given text at the given y position, using the specified font.
		/// </summary>
		/// <param name="text">The given text to draw.</param>
		/// <param name="y">The specified Y position.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="font">The spritefont to display the text with.</param>
		public void DrawCenteredString(SpriteFont font, string text, int y, Color textColor)
		{
			// Same placement as the overload above, but uses the given font, which hides the
			// screen's font field.
			Vector2 textsize = font.MeasureString(text);
			Vector2 textpos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width/2 - textsize.X/2f, y + textsize.Y/2f);
			game.spriteBatch.DrawString(font, text, textpos, textColor);
		}

		/// <summary>
		/// Handy helper function to draw a centered string with the given text at the given y position, using the default font.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="y">The given Y position.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="boxColor">The color of the box containing the text.</param>
		/// <param name="boxOutline">The specified outline width of the box.</param>
		public void DrawCenteredStringBoxed(string text, int y, Color textColor, Color boxColor, int boxOutline)
		{
			// Always measures and draws with defaultFont, whatever font the screen has set.
			Vector2 textsize = defaultFont.MeasureString(text);
			Vector2 textpos = new Vector2(game.graphics.GraphicsDevice.Viewport.Width/2 - textsize.X/2f, y + textsize.Y/2f);
			// Width and height are truncated to whole pixels, and the box is grown by boxOutline
			// on each side.
			Rectangle textRect = new Rectangle((int)textpos.X, (int)textpos.Y, (int)textsize.X, (int)textsize.Y);
			textRect.Inflate(boxOutline, boxOutline);
			game.spriteBatch.Draw(fadeTexture, textRect, boxColor);
			game.spriteBatch.DrawString(defaultFont, text, textpos, textColor);
		}
	} // end class TransitionScreen
} // end namespace ObmeDor.Engine
