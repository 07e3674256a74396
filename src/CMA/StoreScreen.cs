/*
 * Runs an in-game store menu where the player pages through store categories and items, buys items
 * with saved credits, and sees a turnable 3D model or an info panel for the highlighted item.
 * Update reads all four gamepads and the menu input to move the shared category and selection
 * indices, and TryBuyItem and the draw code then use those indices. Draw submits the item's model
 * to the 3D renderer before its frame starts, then draws the panel, the item list and the
 * per-category 2D details through a table of draw routines indexed by category. Leaving through
 * PrevScreen saves only if a purchase was made during the visit.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	public class StoreScreen : MenuScreen
	{
		/// <summary>
		/// Signature for the per-category draw routines. Draw calls the same routine twice a frame:
		/// once with b3D true to submit models before rendering starts, and once with false for 2D
		/// details.
		/// </summary>
		public delegate void DrawCategoryItemFunction(int index, bool b3D);

		/// <summary>
		/// Index into the store manager's category array and the matching inventory slot;
		/// CategoryNext and CategoryPrev only ever land on enabled categories.
		/// </summary>
		public int category;
		/// <summary>
		/// Index of the highlighted item within the current category. UpdateSelection wraps it, and
		/// ClampSelection caps it when the category changes.
		/// </summary>
		public int selection;
		/// <summary>
		/// Set by a successful purchase and checked in PrevScreen to decide whether to refresh
		/// progress and request a save.
		/// </summary>
		public bool bPurchaseMade;
		/// <summary>
		/// Slot i holds the draw routine for category i, so the order filled in by the constructor
		/// must follow the category order.
		/// </summary>
		DrawCategoryItemFunction[] drawCategoryItem;
		/// <summary>
		/// Seconds accumulated since Reset; drives the circling light direction in Draw.
		/// </summary>
		float time;
		/// <summary>
		/// Pitch (X) and yaw (Y) in radians applied to the previewed model, changed by the right
		/// thumbstick.
		/// </summary>
		Vector2 modelRotate;

		NineSliceRect bigBlack;
		Vector2 nameCenterLoc;
		Vector2 descriptionLoc;
		Vector2 rightDescLoc;
		Vector2 costLoc;
		Vector2 mapPos;
		Vector2 modelPos;
		Vector2 categoryDescPos;

		/// <summary>
		/// Makes the store info popup show once per visit: Reset sets it and Draw clears it after
		/// showing the popup.
		/// </summary>
		bool bAttemptToDisplayInfoPopup;

		public StoreScreen()
		{
			drawCategoryItem = new DrawCategoryItemFunction[(int)EItemCategory.NumCategories];
			drawCategoryItem[0] = DrawHandWeapon;
			drawCategoryItem[1] = DrawTurretWeapon;
			// Slots 2 and 3 (implants and equipment) are also the category numbers TryBuyItem
			// special-cases.
			drawCategoryItem[2] = DrawImplant;
			drawCategoryItem[3] = DrawEquipment;
			drawCategoryItem[4] = DrawGameMode;
			drawCategoryItem[5] = DrawMap;
			drawCategoryItem[6] = DrawProgramMod;

			SetTitle("Store");

			ResetGamePadInstruction();
			AddGamePadInstruction(EGamePadTextureID.DPad, "Navigate  ");
			AddGamePadInstruction(EGamePadTextureID.A, "Purchase  ");
			AddGamePadInstruction(EGamePadTextureID.B, "Back");
		}

		public override void Initialize()
		{
		}

		public override void LoadContent()
		{
			// Every panel position is derived from this rectangle. Its center is (768,374), so the
			// name sits at (768,200), the cost at (768,236), the description base at (432,516),
			// the right column at (1104,296) and the model at (768,274).
			Rectangle drawRect = new Rectangle(400, 168, 736, 412);
			bigBlack = new NineSliceRect(TextureManager.playerRectSource, drawRect);
			nameCenterLoc = new Vector2(drawRect.Center.X, drawRect.Top + 32);
			costLoc = new Vector2(drawRect.Center.X, drawRect.Top + 32 + 36);
			descriptionLoc = new Vector2(drawRect.Left + 32, drawRect.Bottom - 64);
			rightDescLoc = new Vector2(drawRect.Left + drawRect.Width - 32, drawRect.Top + 128);
			mapPos = new Vector2(drawRect.Center.X, drawRect.Center.Y);
			modelPos = new Vector2(drawRect.Center.X, drawRect.Center.Y);
			modelPos.Y -= 100;
			// The category description block sits 192 pixels above the bottom of the menu's target
			// rectangle, independent of the panel.
			categoryDescPos = new Vector2(targetRect.X + 32, targetRect.Bottom - 192);
		}

		void ResetModelRotate()
		{
			// Fixed starting pitch with zero yaw. ClampSelection also calls this, so every newly
			// shown item starts from the same pose.
			modelRotate.X = -2.3415928f;
			modelRotate.Y = 0;
		}

		public override void Reset()
		{
			// Every visit opens on the first category and item, with no purchase recorded yet.
			selection = 0;
			category = 0;
			time = 0;
			ResetModelRotate();
			bPurchaseMade = false;
			
			ArenaGameScreen arena = (ArenaGameScreen)(TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen));
			var level = arena.level;
			var saveGameContainer = (CMASaveGameContainer)(TransitionScreen.game.saveGameContainer);

			bAttemptToDisplayInfoPopup = true;

			base.Reset();

			// PrevScreen sets presence back to AtMenu.
			TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.InGameStore);
		}

		public void TryBuyItem()
		{
			int itemIndex = selection;
			GlobalInventory gInventory = GameData.saveGameContainer.saveGameData.globalInventory;

			ArenaGameScreen arena = (ArenaGameScreen)(TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen));
			var level = arena.level;
			var saveGameContainer = (CMASaveGameContainer)(TransitionScreen.game.saveGameContainer);

			StoreCategory sCat = GameData.storeItemManager.category[category];

			// A purchase needs room below the category's max count and enough credits. With 1500
			// credits, a cost of 1000, quantity 0 and max 1, a buy leaves 500 credits and quantity
			// 1; a second press then fails because 1 is not below 1.
			bool bCanPurchase =
					(gInventory.inventory[category].quantity[itemIndex] < gInventory.inventory[category].max) &&
					(GameData.saveGameContainer.saveGameData.totalCredits >= sCat.items[itemIndex].cost);

			if(bCanPurchase)
			{
				GameData.saveGameContainer.saveGameData.totalCredits -= sCat.items[itemIndex].cost;

				gInventory.inventory[category].quantity[itemIndex]++;

				TransitionScreen.game.audioManager.PlayMenuSelect();

				// A bought implant or piece of equipment is marked as equipped, at the same item
				// index, in the loadout of each of the four score cards.
				if(category == 2)
				{
					for(int i = 0; i < 4; i++)
					GameData.saveGameContainer.saveGameData.scoreCard[i].playerEquip.implants[itemIndex] = 1;
				}
				
				if(category == 3)
				{
					for(int i = 0; i < 4; i++)
					GameData.saveGameContainer.saveGameData.scoreCard[i].playerEquip.equipment[itemIndex] = 1;
				}
				
				// Awards are checked after credits and inventory change, so they see the new
				// totals.
				TransitionScreen.game.CheckAwards();
				bPurchaseMade = true;
			}
			else
			{
				TransitionScreen.game.audioManager.PlayMenuInvalid();
			}
		}

		public override void Update(float totalSeconds)
		{
			bool bVertScroll = false;

			time += totalSeconds;

 			base.Update(totalSeconds);

			// These values are captured before any input is read, so one change sound plays at the
			// end no matter how many inputs moved things.
			int lastSelection = selection;
			int lastCategory = category;

			// All four gamepads are read. Buttons act only on the press edge (down now, up last
			// frame), and stick input from every connected pad adds up.
			for(int i = 0; i < 4; i++)
			{
				GamePadState currentState = TransitionScreen.game.gameInput.currentGamePadState[i];
				GamePadState previousState = TransitionScreen.game.gameInput.previousGamePadState[i];

				if(currentState.IsConnected)
				{
                    // At full deflection the model turns 0.1 radians per frame; pushing the stick
                    // up lowers the X angle.
                    modelRotate.X -= currentState.ThumbSticks.Right.Y * .1f;
                    modelRotate.Y += currentState.ThumbSticks.Right.X * .1f;

					if(currentState.Buttons.B == ButtonState.Pressed &&
					   previousState.Buttons.B == ButtonState.Released)
					{
						// Returning at once skips the rest of this frame's input, so nothing else
						// acts on a screen that is being left.
						PrevScreen();
						return;
					}
					if(currentState.Buttons.Back == ButtonState.Pressed &&
							 previousState.Buttons.Back == ButtonState.Released)
					{
						PrevScreen();
						return;
					}
					if(currentState.Buttons.RightShoulder == ButtonState.Pressed &&
							 previousState.Buttons.RightShoulder == ButtonState.Released)
					{
						CategoryNext();
					}
					if(currentState.Buttons.LeftShoulder == ButtonState.Pressed &&
						   previousState.Buttons.LeftShoulder == ButtonState.Released)
					{
						CategoryPrev();
					}
					if(currentState.Buttons.A == ButtonState.Pressed &&
							previousState.Buttons.A == ButtonState.Released)
					{
						TryBuyItem();
					}
				}
			}
			
			if(TransitionScreen.game.gameInput.MenuDown)
			{
				UpdateSelection(1);
				bVertScroll = true;
			}
			if(TransitionScreen.game.gameInput.MenuUp)
			{
				UpdateSelection(-1);
				bVertScroll = true;
			}

			// Left and right change category only when no vertical move happened this frame, so a
			// diagonal press just scrolls the list.
			if(!bVertScroll)
			{

				if(TransitionScreen.game.gameInput.MenuLeft)
				{
					CategoryPrev();
				}
				if(TransitionScreen.game.gameInput.MenuRight)
				{
					CategoryNext();
				}
			}

			if(lastSelection != selection || lastCategory != category)
			{
				TransitionScreen.game.audioManager.PlayMenuSelectionChange();
			}
		}

		/// <summary>
		/// Steps forward through the categories, wrapping from the last back to index 0, until it
		/// reaches an enabled one. If the current category is the only enabled one, the loop comes
		/// back round to it.
		/// </summary>
		void CategoryNext()
		{
			int maxCategory = GameData.storeItemManager.category.Length - 1;
			int cat = category;
			bool bSearching = true;

			while(bSearching)
			{
				cat++;
				if(cat > maxCategory)
				{
					cat = 0;
				}
				if(GameData.storeItemManager.category[cat].bEnabled)
				{
					category = cat;
					bSearching = false;
				}
			}

			ClampSelection();
		}

		/// <summary>
		/// Mirror of CategoryNext: steps backward and wraps from 0 to the last index.
		/// </summary>
		void CategoryPrev()
		{
			int maxCategory = GameData.storeItemManager.category.Length - 1;
			int cat = category;
			
			bool bSearching = true;

			while(bSearching)
			{
				cat--;
				if(cat < 0)
				{
					cat = maxCategory;
				}
				if(GameData.storeItemManager.category[cat].bEnabled)
				{
					category = cat;
					bSearching = false;
				}
			}

			ClampSelection();
		}

		/// <summary>
		/// Caps the selection at the new category's last item instead of wrapping; selection 6
		/// entering a category of four items becomes 3. It also resets the model pose, since the
		/// previewed item changes.
		/// </summary>
		void ClampSelection()
		{
			ResetModelRotate();

			int myCategory = category;
			StoreCategory sCat = GameData.storeItemManager.category[myCategory];

			int maxItemLength = sCat.items.Length - 1;
			if(selection > maxItemLength)
			{
				selection = maxItemLength;
			}
		}

		/// <summary>
		/// Moves the selection by direction with wraparound: with five items, 4 + 1 becomes 0 and 0
		/// - 1 becomes 4.
		/// </summary>
		void UpdateSelection(int direction)
		{
			int myCategory = category;
			StoreCategory sCat = GameData.storeItemManager.category[myCategory];

			int maxItemLength = sCat.items.Length - 1;
			selection += direction;
			if(selection < 0)
			{
				selection = maxItemLength;
			}
			if(selection > maxItemLength)
			{
				selection = 0;
			}
		}

		/// <summary>
		/// Saves progress only if something was bought during this visit, then returns to the quick
		/// menu and restores the AtMenu presence.
		/// </summary>
		void PrevScreen()
		{
			if(bPurchaseMade)
			{
				GameData.progressManager.Refresh();
				TransitionScreen.game.RequestSaveGame();
			}

			if(TransitionScreen.game.bUseMenu)
			{
				TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
			}
			else
			{
				TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
			}

			TransitionScreen.game.SetGamerPresenceMode(GamerPresenceMode.AtMenu);
		}
		public void GameComplete()
		{
		}
		
		/// <summary>
		/// Frame order matters. The 3D preview is submitted and StartDraw called before any 2D
		/// drawing, the panel and item list share one sprite batch, and the per-category 2D details
		/// follow in their own batches. EndDraw closes the 3D frame last on both exit paths.
		/// </summary>
		public override void Draw(float totalSeconds)
		{
			int iDrawItem = GetDrawItem();

			ArenaGameScreen arena = (ArenaGameScreen)(TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen));
			var level = arena.level;

			// Opaque, depth-tested state for the 3D preview; sprite batches begun with SaveState
			// restore the device state when they end.
			TransitionScreen.game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
			TransitionScreen.game.GraphicsDevice.RenderState.DepthBufferEnable = true;

			level.orthoRenderer.DrawInitForMenu();
			
			// Copies the menu camera set up by DrawInitForMenu into the 3D renderer before any
			// model is submitted.
			level.sunburnRenderer.projection = level.orthoRenderer.matrixProjection;
			level.sunburnRenderer.view = level.orthoRenderer.matrixRotatedView;
			level.sunburnRenderer.world = level.orthoRenderer.matrixWorld;

			Vector3 dir = Vector3.Zero;
			// The light direction circles in the XY plane once every 2π seconds of accumulated
			// time while keeping a fixed positive Z.
			dir.X = (float)Math.Sin(time);
			dir.Y = (float)Math.Cos(time);
			dir.Z = 1;
			level.sunburnRenderer.SubmitDirectionalLight(dir, Color.White, 1);

			// 3D pass: submits the selected item's model; categories without a model do nothing
			// here.
			drawCategoryItem[(category)](iDrawItem, true);

			level.sunburnRenderer.StartDraw(totalSeconds);

			base.Draw(totalSeconds);

			float transRatio = GetTransitionValue();
			
			// Nothing 2D is drawn while the screen is fully transitioned out, but the 3D frame
			// still ends.
			if(transRatio == 0)
			{
				level.sunburnRenderer.EndDraw(totalSeconds);
				return;
			}

			// The info popup waits until the transition has finished, then shows only once per
			// visit.
			if(transRatio == 1 && bAttemptToDisplayInfoPopup)
			{
				GameData.DisplayInfoData(EInfoText.Store);
				bAttemptToDisplayInfoPopup = false;
			}

			TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			TextureManager.playerRectSource.Draw(TransitionScreen.game.spriteBatch, bigBlack, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);

			DrawText();

			TransitionScreen.game.spriteBatch.End();

			// 2D pass for item details. Each routine begins and ends its own sprite batch, so it
			// has to run after the batch above has ended.
			if(iDrawItem != -1)
			{
				drawCategoryItem[(category)](iDrawItem, false);
			}

			level.sunburnRenderer.EndDraw(totalSeconds);
		}

		/// <summary>
		/// Returns the current selection as the item index to preview.
		/// </summary>
		public int GetDrawItem()
		{
			int iDrawItem = -1;

			iDrawItem = selection;

			return iDrawItem;
		}

		/// <summary>
		/// Draws the category header with its neighbours, the funds line, the item list and the
		/// category description. Returns the list row of the selected item, or -1 if no row matches
		/// the selection.
		/// </summary>
		public int DrawText()
		{
			GlobalInventory gInventory = GameData.saveGameContainer.saveGameData.globalInventory;

			ArenaGameScreen arena = (ArenaGameScreen)(TransitionScreen.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen));
			var level = arena.level;
			var saveGameContainer = (CMASaveGameContainer)(TransitionScreen.game.saveGameContainer);

			// The header row, the neighbour names and the funds line all hang off this Y; the
			// funds line is drawn 8 pixels higher.
			int textY = 132;
			Vector2 textPosNoSel = new Vector2(targetRect.X + 32, textY);
			Color drawColor = Color.White;

			DrawStringCentered(TransitionScreen.mediumFont, GameData.storeItemManager.category[category].name, new Vector2(nameCenterLoc.X, textY), drawColor);
			int maxCategory = GameData.storeItemManager.category.Length - 1;
			// Neighbour names use plain index wraparound, so category 0 shows the last category on
			// the left.
			int prevCategory = category - 1;
			if(prevCategory < 0)
			{
				prevCategory = maxCategory;
			}
			int nextCategory = category + 1;
			if(nextCategory > maxCategory)
			{
				nextCategory = 0;
			}
			
			TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "<< " + GameData.storeItemManager.category[prevCategory].name, new Vector2(descriptionLoc.X, textY), Color.LightGray);
			DrawStringRightJustified(GameData.storeItemManager.category[nextCategory].name + " >>", new Vector2(rightDescLoc.X, textY), Color.LightGray);

			textPosNoSel.Y -= 8;

			string scoreString = GameData.overlayRenderer.ConvertScoreToString(GameData.saveGameContainer.saveGameData.totalCredits);
			TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont, "FUNDS: $" + scoreString, textPosNoSel, drawColor);
			textPosNoSel.Y += 28;
			
			string strItem;
			string strHelper;

			StoreCategory sCat = GameData.storeItemManager.category[category];

			int itemHigh = sCat.items.Length;
			bool bCanBuy;
			int storeX = -1;

			textPosNoSel.X = targetRect.X + 32;
			for(int iTextPos = 0; iTextPos < itemHigh; iTextPos++)
			{
				// An item at its category's max count shows as owned. A selected row is yellow
				// while still buyable and yellow-green once owned; other rows are white or gray.
				bCanBuy = (gInventory.inventory[category].quantity[iTextPos] < gInventory.inventory[category].max);

				if(bCanBuy)
				{
					if(selection == iTextPos)
					{
						drawColor = Color.Yellow;
						storeX = iTextPos;
					}
					else
					{
						drawColor = Color.White;
					}

					// The count is shown only when more than one may be owned, for example "
					// (2/5)".
					if(gInventory.inventory[category].max > 1)
					{
						strHelper = string.Format(" ({0}/{1})", gInventory.inventory[category].quantity[iTextPos], gInventory.inventory[category].max);
					}
					else
					{
						strHelper = "";
					}
				}
				else
				{
					if(selection == iTextPos)
					{
						drawColor = Color.YellowGreen;
						storeX = iTextPos;
					}
					else
					{
						drawColor = Color.Gray;
					}

					strHelper = " OWN";
				}

				strItem = sCat.items[iTextPos].name;

				// Line spacing is added before drawing, so the first item lands one line below the
				// funds line. Names are shrunk to fit 216 pixels (240 × 0.9).
				textPosNoSel.Y += TransitionScreen.mediumFont.LineSpacing;
				DrawStringConstrained(TransitionScreen.mediumFont, strItem + strHelper, textPosNoSel, 240 * 0.9f, drawColor);
			}

			int descLines = sCat.description.Length;
			Vector2 pos = categoryDescPos;
			// Description lines stack by each line's own measured height.
			for(int i = 0; i < descLines; i++)
			{
				Vector2 dims = TransitionScreen.smallFont.MeasureString(sCat.description[i]);
				TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont, sCat.description[i], pos, Color.White);
				pos.Y += dims.Y;
			}
			


			return storeX;
		}

		/// <summary>
		/// The index selects both the standing-stance weapon model and its center offset. The 2D
		/// pass places the weapon stats using the point DrawItemInfo returns.
		/// </summary>
		void DrawHandWeapon(int index, bool b3D)
		{
			if(b3D)
			{
				Draw3DObject(ModelManager.weaponModelSet.stance[(int)EStance.Standing].models[index], ModelManager.handWeaponCenters.offset[index]);
			}
			else
			{
				Vector2 drawPos = DrawItemInfo(index);

				StoreItemWeapon weapon = ((StoreItemWeapon)GameData.storeItemManager.category[category].items[index]);

				DrawWeaponInfo(weapon, drawPos);
			}
		}

		/// <summary>
		/// Same as DrawHandWeapon, but uses the prone-stance models and the turret centers.
		/// </summary>
		void DrawTurretWeapon(int index, bool b3D)
		{
			if(b3D)
			{
				Draw3DObject(ModelManager.weaponModelSet.stance[(int)EStance.Prone].models[index], ModelManager.turretWeaponCenters.offset[index]);
			}
			else
			{
				Vector2 drawPos = DrawItemInfo(index);

				StoreItemWeapon weapon = ((StoreItemWeapon)GameData.storeItemManager.category[category].items[index]);

				DrawWeaponInfo(weapon, drawPos);
			}
		}

		void DrawImplant(int index, bool b3D)
		{
			if(b3D)
			{
				Draw3DObject(ModelManager.implantModelSet.implantModels[index], ModelManager.implantCenters.offset[index]);
			}
			else
			{
				DrawItemInfo(index);
			}
		}

		/// <summary>
		/// Equipment, game modes and program mods submit no model; their 2D pass uses the centered
		/// large layout.
		/// </summary>
		void DrawEquipment(int index, bool b3D)
		{
			if(b3D)
			{
			}
			else
			{
				DrawItemInfoLarge(index);
			}
		}

		void DrawGameMode(int index, bool b3D)
		{
			if(b3D)
			{
			}
			else
			{
				DrawItemInfoLarge(index);
			}
		}

		/// <summary>
		/// Maps draw nothing in the 3D pass. The 2D pass draws the level model through the ortho
		/// renderer at the panel center, after the item text.
		/// </summary>
		void DrawMap(int index, bool b3D)
		{
			if (!b3D)
			{
				Vector2 drawPos = DrawItemInfo(index);

				GameData.orthoRenderer.Draw3DObjectMap(ModelManager.levelModelsNormal[index], ModelManager.mapCenters.offset[index], mapPos, 100, index);
			}
		}

		void DrawProgramMod(int index, bool b3D)
		{
			if(b3D)
			{
			}
			else
			{
				DrawItemInfoLarge(index);
			}
		}

		/// <summary>
		/// Bottom-anchors the description so its last line sits at descriptionLoc: three lines with
		/// 30-pixel spacing start 60 pixels above it. Empty lines are skipped without advancing,
		/// and the returned point is one line below the last line drawn.
		/// </summary>
		Vector2 DrawItemInfo(int index)
		{
			StoreItem item = GameData.storeItemManager.category[category].items[index];

			TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			DrawStringCentered(TransitionScreen.mediumFont, item.name, nameCenterLoc, Color.White);
			DrawStringCentered(TransitionScreen.mediumFont, "$" + GameData.overlayRenderer.ConvertScoreToString(item.cost), costLoc, Color.White);

			int height = TransitionScreen.mediumFont.LineSpacing;
			Vector2 descPos = descriptionLoc;

			int descriptionLength = item.description.Length;
			descPos.Y -= height * (descriptionLength - 1);

			for(int i = 0; i < descriptionLength; i++)
			{
				if(item.description[i] != "")
				{
					TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont, item.description[i], descPos, Color.White);
					descPos.Y += height;
				}
			}
			

			TransitionScreen.game.spriteBatch.End();

			return descPos;
		}

		/// <summary>
		/// Like DrawItemInfo, but centers each description line horizontally, starting at the
		/// center of the panel's middle slice and growing downward.
		/// </summary>
		Vector2 DrawItemInfoLarge(int index)
		{
			StoreItem item = GameData.storeItemManager.category[category].items[index];

			TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			DrawStringCentered(TransitionScreen.mediumFont, item.name, nameCenterLoc, Color.White);
			DrawStringCentered(TransitionScreen.mediumFont, "$" + GameData.overlayRenderer.ConvertScoreToString(item.cost), costLoc, Color.White);

			int height = TransitionScreen.mediumFont.LineSpacing;
			Vector2 descPos = new Vector2(bigBlack.rects[1,1].Center.X, bigBlack.rects[1,1].Center.Y);

			int descriptionLength = item.description.Length;

			for(int i = 0; i < descriptionLength; i++)
			{
				if(item.description[i] != "")
				{
					DrawStringCentered(TransitionScreen.mediumFont, item.description[i], descPos, Color.White);
					descPos.Y += height;
				}
			}
			

			TransitionScreen.game.spriteBatch.End();

			return descPos;
		}
		
		/// <summary>
		/// Starts three line heights above drawPos and draws four rows, so the last row (damage)
		/// lands exactly at drawPos.
		/// </summary>
		void DrawWeaponInfo(StoreItemWeapon weapon, Vector2 drawPos)
		{
			SpriteFont use = TransitionScreen.mediumFont;
			int height = use.LineSpacing;
			drawPos.Y -= height * 3;
			string ts = "ROF: " + weapon.rateOfFire;

			TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			TransitionScreen.game.spriteBatch.DrawString(use, "ROF: " + weapon.rateOfFire, drawPos, Color.White);
			drawPos.Y += height;
			TransitionScreen.game.spriteBatch.DrawString(use, "Velocity: " + weapon.velocity, drawPos, Color.White);
			drawPos.Y += height;
			TransitionScreen.game.spriteBatch.DrawString(use, "Lifetime: " + weapon.lifetime, drawPos, Color.White);
			drawPos.Y += height;
			TransitionScreen.game.spriteBatch.DrawString(use, "Damage: " + weapon.baseDamage, drawPos, Color.White);
			drawPos.Y += height;

			TransitionScreen.game.spriteBatch.End();
		}

		/// <summary>
		/// Passing half the measured size as the origin makes centerPoint the center of the text;
		/// the overload below does the same with a given font.
		/// </summary>
		void DrawStringCentered(string text, Vector2 centerPoint, Color color)
		{
			Vector2 halfDrawSize = TransitionScreen.defaultFont.MeasureString(text);
			halfDrawSize *= 0.5f;

			TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont, text, centerPoint, color, 0, halfDrawSize, 1, SpriteEffects.None, 0);
		}

		void DrawStringCentered(SpriteFont font, string text, Vector2 centerPoint, Color color)
		{
			Vector2 halfDrawSize = font.MeasureString(text);
			halfDrawSize *= 0.5f;

			TransitionScreen.game.spriteBatch.DrawString(font, text, centerPoint, color, 0, halfDrawSize, 1, SpriteEffects.None, 0);
		}

		/// <summary>
		/// Shifts left by the measured width so the text ends at drawPoint.X.
		/// </summary>
		void DrawStringRightJustified(string text, Vector2 drawPoint, Color color)
		{
			Vector2 drawSize = TransitionScreen.defaultFont.MeasureString(text);
			drawPoint.X -= drawSize.X;

			TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont, text, drawPoint, color);
		}

		/// <summary>
		/// Only shrinks text, never enlarges it: a 300-pixel string with maxWidth 216 scales to
		/// 0.72, while shorter text keeps scale 1.
		/// </summary>
		public void DrawStringConstrained(string text, Vector2 pos, float maxWidth, Color color)
		{
			float scale = 1;
			Vector2 dims = TransitionScreen.defaultFont.MeasureString(text);
			if(dims.X > maxWidth)
			{
				scale = maxWidth / dims.X;
			}

			TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.defaultFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
		}

		public void DrawStringConstrained(SpriteFont useFont, string text, Vector2 pos, float maxWidth, Color color)
		{
			float scale = 1;
			Vector2 dims = useFont.MeasureString(text);
			if(dims.X > maxWidth)
			{
				scale = maxWidth / dims.X;
			}

			TransitionScreen.game.spriteBatch.DrawString(useFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
		}
		
		/// <summary>
		/// The model is scaled by 4, yawed, pitched, then moved to modelPos at depth 100. In XNA's
		/// row-vector order the leftmost matrix applies first.
		/// </summary>
		void Draw3DObject(Model model)
		{
			float scale = 4;

			Matrix world = Matrix.Identity;
			world *= Matrix.CreateScale(scale);
			world *= Matrix.CreateRotationY(modelRotate.Y);
			world *= Matrix.CreateRotationX(modelRotate.X);
			world *= Matrix.CreateTranslation(modelPos.X, modelPos.Y, 100);

			GameData.sunburnRenderer.SubmitRenderObject(model, world);
		}

		/// <summary>
		/// The offset is applied before scaling, so the shift is scaled by 4 too, and both
		/// rotations turn around the shifted origin.
		/// </summary>
		void Draw3DObject(Model model, Vector3 offset)
		{
			float scale = 4;

			Matrix world = Matrix.Identity;
			world *= Matrix.CreateTranslation(offset);
			world *= Matrix.CreateScale(scale);
			world *= Matrix.CreateRotationY(modelRotate.Y);
			world *= Matrix.CreateRotationX(modelRotate.X);
			world *= Matrix.CreateTranslation(modelPos.X, modelPos.Y, 100);

			GameData.sunburnRenderer.SubmitRenderObject(model, world);
		}

	}
}
