using System;
using System.Collections.Generic;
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
	/// The quick menu class is used by the engine to create quick menu user interface screens - generally the list of selectable menu choices and text input with no box or pop-up.
	/// </summary>
	public class QuickMenu : MenuScreen
	{
		public static bool bDrawNonSelectable; // A flag used to determine whether or not to draw non-selectable quick menu items.
		/// <summary>
		/// The last connected pad that was polled this frame. Later pads overwrite earlier ones.
		/// </summary>
		protected int currControllerIndex;
		
		protected Color textColor; // The current menu item text color.
		protected Color fadedTextColor; // The faded text color for any non-selectable menu items.
		protected Color selTextColor; // The selected menu item text color.

		protected string name; // The name of the quick menu screen.

		Vector2 messagePos; // The position of the quick menu's message - if specified,
		Vector2 menuPos; // The location of quick menu's menu item(s) - x coordinate always stays the same and the y coordinate is recorded to determine the next menu item entry's render position.
		private string message; // The quick menu's message text, if needed. This is text that goes above the menu itself, in the main body of the quick menu area.
		private int fontHeight; // The font height of the current quick menu font, by default 'medium'.
		/// <summary>
		/// Reset sets -1 only when the list is empty. Otherwise the previous value stays, so a menu
		/// filled later keeps -1 until ResetSelection or SetSelection is called.
		/// </summary>
		private int selection; // The currently selected menu item. If this index is '-1', there is no selection.
		private List<QuickMenuItem> menuItems; // The entire list of menu items.

		/// <summary>
		/// This function creates a new quick menu.
		/// </summary>
		/// <param name="name">The name of the quick menu.</param>
		/// <param name="title">The title of the quick menu.</param>
		public QuickMenu (string name, string title)
		{
			this.name = name;

			this.SetTitle(title);

			this.menuItems = new List<QuickMenuItem>();

			// Virtual call from the constructor: subclass overrides run before their own
			// constructors, and menuItems must already exist.
			this.InitMenu();
		}

		/// <summary>
		/// A method for loading any content necessary on a specific screen (e.g. textures, shaders, fonts, sound effects, musical content).
		/// </summary>
		public override void LoadContent ()
		{
			base.LoadContent();

			// Runs after base.LoadContent, which set defaultFont, so medium wins. SetFont also
			// recomputes positions for the new font.
			this.SetFont(mediumFont);
		}

		/// <summary>
		/// This function accessess a menu item's (actual) name given an index. Menu item functionality itself is not available to the player - only the menu item name string.
		/// </summary>
		/// <returns>The name of the menu item as a string.</returns>
		/// <param name="index">The index of the menu item name, which starts at zero.</param>
		public string GetMenuItemName (int index)
		{
			return menuItems[index].name;
		}

		/// <summary>
		/// This function is called externally to set the optional quick menu message. Call this before calling SetFont, as
		/// the message text will be set correctly (font-wise).
		/// </summary>
		/// <param name="message">The given message text.</param>
		public void SetMessage (string message)
		{
			this.message = message;
			
			// Requires a font to be set already, because SetPositions measures the message with
			// it.
			this.SetPositions();
		}

		/// <summary>
		/// This function is called when the screen system receives a transition call to this screen and calculates a new target rectangle.
		/// </summary>
		/// <param name="newTargetRect">The new target rectangle.</param>
		public override void SetTargetRect (Rectangle newTargetRect)
		{
			base.SetTargetRect (newTargetRect);

			// These offsets are partly replaced by SetPositions: the message is recentred in X,
			// and the menu Y is moved below the message.
			messagePos = new Vector2(targetRect.X + 16, targetRect.Y + 64);
			menuPos = new Vector2(targetRect.X + 32, targetRect.Y + 128);
		}

		/// <summary>
		/// This function sets the current font and brings the caller-specified font into QuickMenu's address space.
		/// </summary>
		/// <param name="spriteFont">The new font.</param>
		public override void SetFont (SpriteFont spriteFont)
		{
			base.SetFont (spriteFont);

			this.SetPositions();
		}

		/// <summary>
		/// A helper function that sets the title position, the message position and all of the menu item positions.
		/// </summary>
		public void SetPositions ()
		{
			int messageHeight = 0;

			// Do title first - we already have titlePos
			// Then, message
			if(message != null) 
			{
				Vector2 textsize = this.font.MeasureString(message);
				// Centres the message horizontally inside the target rect. Example: rect X 128,
				// width 1024, text 400 wide gives X = 428.
				messagePos.X = targetRect.X + (targetRect.Width / 2 - textsize.X / 2);
				// The message sits 16 pixels below the menu's base line, and may run over lines.
				messageHeight = 16 + (int)textsize.Y;
			}
			
			int menuHeight = 0;

			for(int i=0; i<menuItems.Count; i++)
			{
				Vector2 textsize = this.font.MeasureString(menuItems[i].name);
				menuHeight += (int)textsize.Y;
			}

			// Instead of centering the textposition, we always want something defined, and we always want it at the same y, just below the message
			menuPos.Y = targetRect.Y + 48 + messageHeight;

			// Item spacing in Draw comes from the font line spacing, not from each measured
			// height.
			fontHeight = this.font.LineSpacing;
		}

		/// <summary>
		/// This function resets the current quick menu screen (i.e. set the screen up so that it's starting from fresh).
		/// </summary>
		public override void Reset ()
		{
			if(menuItems.Count == 0)
			{
				selection = -1;
			}

			textColor = Color.White;
			fadedTextColor = Color.Gray;
			selTextColor = Color.Yellow;

			// The colours are set before base.Reset. PopUpMenu.Draw overwrites their alpha each
			// frame, and a reset restores them to opaque.
			base.Reset ();
		}

		/// <summary>
		/// This function gets the selected menu item index.
		/// </summary>
		/// <returns>The selected menu item index.</returns>
		public int GetSelection ()
		{
			return selection;
		}

		/// <summary>
		/// This function resets the quick menu item selection to zero - the top menu item.
		/// </summary>
		public void ResetSelection ()
		{
			selection = 0;
		}

		/// <summary>
		/// This function adds the given menu item with name and function to the existing quick menu.
		/// </summary>
		/// <param name="itemName">The menu item's name.</param>
		/// <param name="itemFunction">The menu item's function to run when selected.</param>
		public void AddMenuItem (string itemName, QuickMenuItem.MenuSelectionFunction itemFunction)
		{
			// The new item's selectable state comes from the QuickMenuItem constructor. Selection
			// is not changed here, so the first item added after a reset leaves it at -1.
			QuickMenuItem menuItem = new QuickMenuItem(itemName, itemFunction);
			menuItems.Add(menuItem);
		}

		/// <summary>
		/// This function sets a menu item name given an index, whereas the menu item has just an item name, selectable state and has no functionality.
		/// </summary>
		/// <param name="index">The menu item index, which starts at zero.</param>
		/// <param name="itemName">The name of the menu item.</param>
		public void SetMenuItemName (int index, string itemName)
		{
			QuickMenuItem itemToSet = menuItems[index];
			// Changes the stored item in place. Positions are not recomputed until SetPositions
			// runs again.
			itemToSet.name = itemName;
		}

		/// <summary>
		/// This function sets the actual selectable state of a specific menu item either to true or to false, depending on whether the game allows it or not.
		/// </summary>
		/// <param name="index">The menu item index, which starts at zero.</param>
		/// <param name="bSelectable">The menu item's selectable state to true or false.</param>
		public void SetMenuItemSelectable (int index, bool bSelectable)
		{
			QuickMenuItem itemToSet = menuItems[index];
			itemToSet.bSelectable = bSelectable;
		}

		/// <summary>
		/// This function sets the left- and right-hand side functions for a the specified quick menu item, which is specified by menu index.
		/// </summary>
		/// <param name="index">The menu item index, which starts at zero.</param>
		/// <param name="leftFunc">The left-hand side function for the quick menu item.</param>
		/// <param name="rightFunc">The right-hand side function for the quick menu item.</param>
		public void SetLeftRightFunctions (int index, QuickMenuItem.MenuSelectionFunction leftFunc, QuickMenuItem.MenuSelectionFunction rightFunc)
		{
			QuickMenuItem itemToSet = menuItems[index];
			itemToSet.leftFunction = leftFunc;
			itemToSet.rightFunction = rightFunc;
		}

		/// <summary>
		/// This function initializes the quick menu.
		/// </summary>
		public virtual void InitMenu ()
		{}

		/// <summary>
		/// This function defines what happens when the player presses the back button (which is usually the circular button).
		/// </summary>
		public virtual void ExitScreen ()
		{}
		
		public virtual void XButton ()
		{}
		
		public virtual void YButton ()
		{}

		/// <summary>
		/// This function defines what happens when the player presses the action button (which is usually the 'A' button).
		/// </summary>
		public virtual void AButton ()
		{}
		
		public virtual void BButton ()
		{}
		
		/// <summary>
		/// This function is a quick menu's update call, where a screen performs any user-specified behavior, every single frame. For example, setting a quick menu item's color.
		/// </summary>
		/// <param name="timeSeconds">The time in seconds since the last update call.</param>
		public override void Update (float timeSeconds)
		{
			base.Update(timeSeconds);
			
			// With no selection all pad input is ignored, including B/Back, so such a menu cannot
			// be exited from here.
			if(selection == -1)
			{
				return;
			}

			int prevSelection = selection;
			// Polls all four controllers each frame, so any connected pad can drive the menu. If
			// two pads press at once, both actions apply in the same frame.
			for( int i = 0 ; i < GameInput.MaxInputs ; ++i)
			{
				bool bUpdatedSelection = false;
				GamePadState state = game.gameInput.currentGamePadState[i];
				if (!state.IsConnected)
					continue;

				currControllerIndex = i;
				if(game.gameInput.IsNewButtonPress(Buttons.DPadUp, i) || 
				game.gameInput.LeftThumbstickUp(i))
				{
					this.SelectUp();
					bUpdatedSelection = true;
				}
				if(game.gameInput.IsNewButtonPress(Buttons.DPadDown, i) || 
				game.gameInput.LeftThumbstickDown(i))
				{
					this.SelectDown();
					bUpdatedSelection = true;
				}

				if(game.gameInput.IsNewButtonPress(Buttons.A, i) || 
				game.gameInput.IsNewButtonPress(Buttons.Start, i))
				{	
					// An item with a function runs it and plays the select sound. An item without
					// one falls back to AButton. The index is not checked against the item count
					// or against bSelectable.
					if(menuItems[selection].function != null)
					{
						menuItems[selection].function();

						game.audioManager.PlayMenuSelect();
					}
					else
					{
						this.AButton();
                    }
                        
				}
				    
				// Left and right are ignored on a frame where this pad moved the selection, so a
				// diagonal stick does not both move and adjust.
				if(!bUpdatedSelection)
				{
					if(game.gameInput.IsNewButtonPress(Buttons.DPadLeft, i) ||
						game.gameInput.LeftThumbstickLeft(i))
					{	
						if(menuItems[selection].leftFunction != null)
						{
							menuItems[selection].leftFunction();
							game.audioManager.PlayMenuSelectionChange();
						}
					}
					    
					if(game.gameInput.IsNewButtonPress(Buttons.DPadRight, i) ||
						game.gameInput.LeftThumbstickRight(i))
					{	
						if(menuItems[selection].rightFunction != null)
						{
							menuItems[selection].rightFunction();
							game.audioManager.PlayMenuSelectionChange();
						}
					}
				}

				if(game.gameInput.IsNewButtonPress(Buttons.B, i) ||
				   game.gameInput.IsNewButtonPress(Buttons.Back, i))
				{	
					this.ExitScreen();
				}
				    
				if(game.gameInput.IsNewButtonPress(Buttons.X, i) )
				{	
					this.XButton();
				}
				
				if(game.gameInput.IsNewButtonPress(Buttons.Y, i) )
				{	
					this.YButton();
				}
			}

			// Did the selection change?
			if(prevSelection != selection)
			{
				// Play menu selection change noise.
				game.audioManager.PlayMenuSelectionChange();

				menuTime = 0.0f;
			}
		}

		/// <summary>
		/// This function selects the next quick menu item down from the current selected quick menu item.
		/// </summary>
		public void SelectDown ()
		{
			// Moves to the next selectable item below; at the bottom the selection stays put and
			// does not wrap. Non-selectable items are skipped.
			int iTryIndex = this.selection;
			bool bLooping = true;
			while( bLooping )
			{
				iTryIndex++;
				if( iTryIndex >= menuItems.Count )
				{
					bLooping = false;
				}
				else if( menuItems[iTryIndex].bSelectable )
				{
					this.selection = iTryIndex;
					bLooping = false;
				}
			}
		}

		/// <summary>
		/// This function selects the next quick menu item up from the current selected quick menu item.
		/// </summary>
		public void SelectUp ()
		{
			// Moves to the previous selectable item; at the top the selection stays put and does
			// not wrap.
			int iTryIndex = this.selection;
			bool bLooping = true;
			while( bLooping )
			{
				iTryIndex--;
				if( iTryIndex < 0 )
				{
					bLooping = false;
				}
				else if( menuItems[iTryIndex].bSelectable )
				{
					this.selection = iTryIndex;
					bLooping = false;
				}
			}
		}

		/// <summary>
		/// This function sets the actual menu selection.
		/// </summary>
		/// <param name="index">The menu item index, which starts at zero.</param>
		public void SetSelection (int index)
		{
			// The index is not checked here; an out-of-range value fails later when Update indexes
			// menuItems.
			this.selection = index;
		}

		/// <summary>
		/// This function is a quick menu's 'draw' call, where a screen defines its rendering every single frame.
		/// </summary>
		/// <param name="totalSeconds">The time in seconds since the last draw call.</param>
		public override void Draw (float totalSeconds)
		{
			base.Draw (totalSeconds);

			float value = this.GetTransitionValue();
			if(value == 0.0f)
			{
				return;
			}

			// Set the starting position to the menu position
			Vector2 pos = menuPos;

			// Current text color - default text color is TextColor
			Color textColor = this.textColor;

			// Faded content needs to control the alpha
			byte textAlpha = (byte) (255 * value);
			textColor.A = textAlpha;

			game.spriteBatch.Begin();

			if(message != null)
			{
				game.spriteBatch.DrawString(font, message, messagePos, textColor,0.0f,Vector2.Zero, value, SpriteEffects.None, 0.0f);
			}

			float itemScale = value;
			for(int i=0; i<menuItems.Count; ++i)
			{
				itemScale = value;

				if (selection == i)
				{
					textColor = selTextColor;
					// The selected item's scale pulses by ±5% with a period of about 3.14 s of
					// menuTime.
					itemScale += (float)(Math.Sin((double)(menuTime*2.0f))*0.05f);
				}
				else if (menuItems[i].bSelectable)
				{
					textColor = this.textColor;
				}
				else
				{
					textColor = fadedTextColor;
				}

				// Set transition alpha scale for the current menu item
				textColor.A = textAlpha;

				// Draw the current menu item with its transition alpha scaled
				if(menuItems[i].bSelectable || bDrawNonSelectable)
				{
					game.spriteBatch.DrawString(font, menuItems[i].name, pos, textColor,0.0f,Vector2.Zero, itemScale, SpriteEffects.None, 0.0f);
					pos.Y += fontHeight;
				}
			}

			game.spriteBatch.End();
		}
	} // end class QuickMenu
} // end namespace ObmeDor Engine
