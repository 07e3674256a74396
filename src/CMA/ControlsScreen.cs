/*
 * Pop-up screen that shows two graphics side by side, the controller image and the HUD image,
 * fading in and out with the screen transition. The constructor sets a 1000x544 target rectangle.
 * LoadContent reads that rectangle and the sizes of the two TextureManager textures, so those
 * textures must be loaded by then. Update closes the screen on menu cancel. Draw scales the alpha
 * of both images by the transition value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA
{
    public class ControlsScreen : PopUpMenu
    {
        private Vector2 controllerPos;
        private Vector2 controllerOrigin;
        private Vector2 HUDPos;
        private Vector2 HUDOrigin;

        public ControlsScreen()
            : base("ControlsScreen", "Controls/HUD")
        {
            SetTargetRectCentered(1000, 544);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.B, "Back ");
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // hardcoded hack to make images align nice and pretty
            int center = 16;

            // Origins sit at each texture's centre, so the positions below give where the centres
            // land.
            controllerOrigin = new Vector2(TextureManager.controllerGraphic.Width / 2, TextureManager.controllerGraphic.Height / 2);
            controllerPos = new Vector2(targetRect.X + targetRect.Width/2, 
                                            targetRect.Y + targetRect.Height/2);

            HUDOrigin = new Vector2(TextureManager.HUDGraphic.Width / 2, TextureManager.HUDGraphic.Height / 2);            
            HUDPos = new Vector2(targetRect.X + targetRect.Width / 2,
                                            targetRect.Y + targetRect.Height / 2);

            // Shifting the controller left by half the HUD width plus 16 and the HUD right by half
            // the controller width plus 16 leaves a 32-pixel gap between them, with the pair still
            // centred on the rectangle.
            controllerPos.X -= (HUDOrigin.X + center);
            HUDPos.X += (controllerOrigin.X + center);
        }
        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);

            if (TransitionScreen.game.gameInput.MenuCancel)
            {
                ExitScreen();
            }
        }

        public override void Draw(float totalSeconds)
        {
            base.Draw(totalSeconds);

            Vector2 graphicScale = Vector2.Zero;

            float screenTransition = GetTransitionValue();

            // Nothing is drawn at zero transition; base.Draw above still runs.
            if (screenTransition == 0) return;

            // A transition value of 0.5 gives alpha 127.
            byte alpha = (byte)(255 * screenTransition);

            Color globalColor = Color.White;
            globalColor.A = alpha;

            TransitionScreen.game.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            TransitionScreen.game.spriteBatch.Draw(TextureManager.controllerGraphic, controllerPos, null, globalColor, 0f, controllerOrigin, 1f, SpriteEffects.None, 0f);
            TransitionScreen.game.spriteBatch.Draw(TextureManager.HUDGraphic, HUDPos, null, globalColor, 0f, HUDOrigin, 1f, SpriteEffects.None, 0f);

            TransitionScreen.game.spriteBatch.End();
        }
    }
}
