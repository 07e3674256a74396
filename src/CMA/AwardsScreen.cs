/*
 * Shows the award grid: four rows of award models drawn in 3D over a 2D panel, with the selected
 * award's name and description below. LoadAwardData slices the saved award states and the award
 * info list into rows of 8, 4, 3 and 3. It must run before Update or Draw, because both index
 * awardRows. Update moves a selection point through the rows with the D-pad, and on cancel it
 * clears every award's new flag and returns to the quick menu. Draw runs a SpriteBatch pass for
 * the panel, labels, selector and text, ends it, then draws each award model through the ortho
 * renderer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObmeDor.Engine;
using Microsoft.Xna.Framework.Content;


namespace ObmeDor.CMA
{
    /// <summary>
    /// Pairs one consecutive slice of the saved award states with the matching award info entries,
    /// both taken from the index range offsetIndex to offsetIndex + size - 1.
    /// </summary>
    public class AwardRow
    {
        public int offsetIndex;
        public GameAward[] award;
        public AwardInfo[] info;

        public int size;

        public AwardRow( int size, int offsetIndex)
        {
            this.offsetIndex = offsetIndex;
            this.size = size;
            award = new GameAward[size];
            info = new AwardInfo[size];

            int index = 0;

            // index counts from 0 within the row while i walks the global award index, so both
            // source lists must hold at least offsetIndex + size entries.
            for (int i = offsetIndex; i < offsetIndex + size; i++)
            {
                award[index] = GameData.saveGameContainer.saveGameData.gameAwardList.awards[i];
                info[index] = GameData.awardInfoList.awards[i];
                index++;
            }

        }
    }

    public class AwardsScreen : MenuScreen
    {
        /// <summary>
        /// Must match the number of rows built in LoadAwardData, the entries in awardTitles and the
        /// entries Draw reads from TextureManager.awardColors.
        /// </summary>
        int numRows = 4;
        AwardRow[] awardRows;

        string[] awardTitles = { "Collection", "Survival", "Earnings", "Secret" }; 

        /// <summary>
        /// X is the column and Y the row of the selected award.
        /// </summary>
        Point awardSelectionPos;
        Vector2 drawStartPos;
        Vector2 awardDrawSize;

        Vector2 awardNamePos;
        Vector2 awardDescPos;

        float time;

        /// <summary>
        /// X is a fixed tilt; Y advances each Update and spins the earned models.
        /// </summary>
        Vector2 modelRotate;

        NineSliceRect backRoundRect;

        public AwardsScreen()
        {
            awardSelectionPos = Point.Zero;
            // Each award cell is 80 by 80 pixels, and the grid, selector and model positions are
            // all multiples of this.
            awardDrawSize = new Vector2( 80,80);

            

            //menu title
            SetTitle("Awards");
            SetTargetRectCentered(1024, 576);
            
            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.DPad, "Select Award  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back ");
        }

        public override void DrawTransition(float totalSeconds)
        {
            base.DrawTransition(totalSeconds);
        }

        public void LoadAwardData()
        {
            awardRows = new AwardRow[numRows];

            awardRows[0] = new AwardRow(8, 0);
            // Offsets chain from the previous row: row 1 starts at 8, row 2 at 12 and row 3 at 15,
            // so the four rows cover award indices 0 to 17 without gaps.
            awardRows[1] = new AwardRow(4, awardRows[0].size);
            awardRows[2] = new AwardRow(3, awardRows[1].size + awardRows[1].offsetIndex);
            awardRows[3] = new AwardRow(3, awardRows[2].size + awardRows[2].offsetIndex);

            
        }

        public override void Reset()
        {
            base.Reset();

            // Each time the screen is reset, the selection returns to the top-left award and the
            // model tilt and spin start over.
            awardSelectionPos = Point.Zero;
            ResetModelRotate();

            GameData.orthoRenderer.DrawInitForMenu();
            
        }

        private void ResetModelRotate()
        {
            // A half turn about X, which Draw3DObject applies to every award model.
            modelRotate.X = -MathHelper.Pi;
            modelRotate.Y = MathHelper.PiOver2;
        }


        public override void SetTargetRect(Rectangle newTargetRect)
        {
            base.SetTargetRect(newTargetRect);

            int maxWidth = 8;
            // The widest row has 8 cells, so the grid is 8 * 80 - 16 = 624 pixels wide.
            int levelWidth = (int)(maxWidth * awardDrawSize.X) - 16;

            // Centres that width in the target rect; for a width of 1024 this gives X =
            // targetRect.X + 200.
            drawStartPos.X = targetRect.X + (targetRect.Width - levelWidth) / 2;
            drawStartPos.Y = targetRect.Y + 96;

            // The name sits 160 pixels above the bottom of the target rect and the description 32
            // pixels below the name; only the Y values are passed on when drawing.
            awardNamePos = new Vector2(0, (float)(targetRect.Y + targetRect.Height - 160)); 
            awardDescPos = new Vector2(0, (float)(targetRect.Y + targetRect.Height - 160+32));

            
        }

      

        public void UpdateTitle()
        {
        }

        public override void LoadContent()
        {
            // Reads drawStartPos, so the panel only lines up with the grid once SetTargetRect has
            // run. The panel starts 20 pixels up and left of the grid and is 8.5 * 80 - 16 = 664
            // wide and 4.5 * 80 - 16 = 344 high.
            Rectangle r = new Rectangle(
                (int) (drawStartPos.X - awardDrawSize.X / 4 ),
                (int) (drawStartPos.Y - awardDrawSize.Y / 4 ),
                (int) (awardDrawSize.X  * 8.5f) - 16,
                (int) (awardDrawSize.Y * 4.5f) - 16
                );

             backRoundRect = new NineSliceRect(
                TextureManager.playerRectSource, r
                );



            base.LoadContent();
            
        }

        

        public void ExitScreen()
        {
            //mark the awards
            GameAwardList gameAwardList = GameData.saveGameContainer.saveGameData.gameAwardList;

            // Clears the new flag on every saved award, which is the flag Draw uses to make an
            // award blink.
            for (int i = 0; i < gameAwardList.awards.GetLength(0); i++)
            {
                gameAwardList.awards[i].bNew = false;
            }

            TransitionScreen.game.screenSystem.ShowScreen( CMAScreens.MainQuickMenu);

            
        }
     


        public void ChangeRow( int direction)
        {
            // Callers pass only -1 or 1, and only after checking that Y stays within 0 to numRows
            // - 1.
            awardSelectionPos.Y += direction;

            //check if the character is out of bounds

            int maxColumns = awardRows[awardSelectionPos.Y].size;

            // Clamps the column to the new row's width; for example, column 6 in row 0 (8 awards)
            // becomes column 3 when moving down to row 1 (4 awards).
            if (awardSelectionPos.X > maxColumns - 1)
            {
                awardSelectionPos.X = maxColumns - 1;
            }

        }

        public override void Update(float totalSeconds)
        {
            // time drives the blinking of the selector and of new awards, and modelRotate.Y spins
            // the earned models at one radian per second.
            time += totalSeconds;
            modelRotate.Y += totalSeconds;

            
 	        base.Update(totalSeconds);


            

            // Each direction is bounds-checked here, so the selection never leaves the current row
            // or the grid.
            if (TransitionScreen.game.gameInput.MenuLeft == true && awardSelectionPos.X > 0)
            {
                awardSelectionPos.X--;
            }

            if (TransitionScreen.game.gameInput.MenuRight == true && awardSelectionPos.X < awardRows[awardSelectionPos.Y].size  - 1)
            {
                awardSelectionPos.X++;
            }

            if (TransitionScreen.game.gameInput.MenuUp == true && awardSelectionPos.Y > 0)
            {
                ChangeRow(-1);
                
            }

            if (TransitionScreen.game.gameInput.MenuDown == true && awardSelectionPos.Y < numRows -1)
            {
                ChangeRow(1);
            }

            if ( TransitionScreen.game.gameInput.MenuCancel == true)
            {
                ExitScreen();
            }
            


        }

        public override void Draw(float totalSeconds)
        {
             base.Draw(totalSeconds);

             // A transition value of zero means fully faded out, so nothing of the grid is drawn.
             float alpha = GetTransitionValue();

             if (alpha == 0f)
             {
                 return;
             }

             // Scales the fade to a byte alpha; for example, 0.5 gives 127.
             byte maxAlpha = (byte)(255 * alpha);

            Color drawColor = Color.White;
            drawColor.A = maxAlpha;

            Vector2 p = Vector2.Zero;

            // |sin(4t)| swings from 0 to 1 and back every pi/4 seconds, about 0.79 s, and sets the
            // alpha of the selector and of new awards.
            float blinkRate = (float)(Math.Abs(Math.Sin(time * 4)));
            byte blinkAlpha = (byte)(blinkRate * 255);

            p.X = targetRect.X + 32;

            
            TransitionScreen.game.spriteBatch.Begin();
            
             TextureManager.playerRectSource.Draw(   TransitionScreen.game.spriteBatch, backRoundRect, TextureManager.roundedRect16_48, TextureManager.roundedRectColor);
            

            for (int i = 0; i < numRows; i++)
            {
                int maxColumns = awardRows[i].size;

                // Row labels sit a quarter cell, 20 pixels, below the top of their row, at a fixed
                // X 32 pixels in from the target rect.
                p.Y = drawStartPos.Y + i * awardDrawSize.Y + awardDrawSize.Y /4;

                for (int j = 0; j < maxColumns; j++)
                {
                    TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.mediumFont, awardTitles[i], p, drawColor);
                }
            }

            drawColor = Color.Yellow;
            drawColor.A = blinkAlpha;

            // The selector is drawn at the top-left corner of the selected cell.
            p.X = drawStartPos.X + awardSelectionPos.X * awardDrawSize.X ;
            p.Y = drawStartPos.Y + awardSelectionPos.Y * awardDrawSize.Y ;
           
            TransitionScreen.game.spriteBatch.Draw(TextureManager.awardSelector, p, drawColor);

             AwardInfo info = awardRows[awardSelectionPos.Y].info[awardSelectionPos.X];
             GameAward award = awardRows[awardSelectionPos.Y].award[awardSelectionPos.X];
             string description;


             drawColor = Color.White;
             drawColor.A = maxAlpha;

             // Row 3 is the secret row: until its award is earned, only a placeholder name is
             // shown and the description is hidden.
             if (awardSelectionPos.Y == 3 && award.bAwarded == false)
             {
                 DrawCenteredString(TransitionScreen.mediumFont, "[Secret]", (int)awardNamePos.Y, drawColor);
             }
             else
             {
                 description = info.description + "\n";

                 DrawCenteredString(TransitionScreen.mediumFont, info.name, (int)awardNamePos.Y, drawColor);
                 DrawCenteredString(TransitionScreen.smallFont, description, (int)awardDescPos.Y, drawColor);

             }



            // The 2D batch is ended before the award models are drawn through the ortho renderer.
            TransitionScreen.game.spriteBatch.End();
            GameData.orthoRenderer.DrawInitForMenuStatic();




            //draw awards here
           
            Vector3 offset = Vector3.Zero;
            // Every award model is drawn at this fixed depth.
            offset.Z = 100;


            float modelScale = 32 * 2;

            // Models are offset 32 pixels into their cell; for example, column 2 sits at
            // drawStartPos.X + 32 + 160.
            int halfScale = (int)modelScale / 2;

            for (int row = 0; row < numRows; row++)
            {
                int maxColumns = awardRows[row].size;

                p.Y = drawStartPos.Y + halfScale + row * awardDrawSize.Y;

                for (int column = 0; column < maxColumns; column++)
                {
                    p.X = drawStartPos.X + halfScale + column * awardDrawSize.X;

                    drawColor = TextureManager.awardColors[row];

                    // New awards blink in their row colour, unearned ones are drawn dark grey at
                    // the fade alpha, and earned ones keep the row colour at the fade alpha.
                    if (awardRows[row].award[column].bNew)
                    {
                        drawColor.A = blinkAlpha;

                    }
                    else
                    {
                        if (!awardRows[row].award[column].bAwarded)
                        {
                            drawColor = new Color(48, 48, 48);
                        }

                        drawColor.A = maxAlpha;
                    }


                    //draw an award on screen

                    offset.X = p.X;
                    offset.Y = p.Y;

                    // Only earned awards spin; the others are held at a fixed angle.
                    Draw3DObject(ModelManager.award, offset, modelScale, awardRows[row].award[column].bAwarded, drawColor);
                }
            }


            
            

        }


        /// <summary>
        /// Turns alpha blending off and the depth buffer on for the model; these render states stay
        /// set on the device after this call.
        /// </summary>
        private void Draw3DObject(Model model, Vector3 offset, float scale, bool bRotate, Color drawColor)
        {
            TransitionScreen.game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            TransitionScreen.game.GraphicsDevice.RenderState.DepthBufferEnable = true;

            //rotate with singular axis is a lot easier to control
            Matrix modelMatrix = Matrix.Identity;

            // XNA matrices apply in left-to-right order: scale first, then the spin about Y, then
            // the tilt about X, then the move to the screen position.
            modelMatrix *= Matrix.CreateScale(scale);

            if (bRotate == true)
            {
                modelMatrix *= Matrix.CreateRotationY(modelRotate.Y);
            }
            else
            {
                // Unearned awards keep a fixed quarter turn in place of the spinning angle.
                modelMatrix *= Matrix.CreateRotationY(MathHelper.PiOver2);
            }
            modelMatrix *= Matrix.CreateRotationX(modelRotate.X);

            
            
            
            modelMatrix *= Matrix.CreateTranslation(offset);



            GameData.orthoRenderer.DrawModelAward(model, modelMatrix , drawColor);
        }
    }
}
