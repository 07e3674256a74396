using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using SynapseGaming.LightingSystem.Rendering;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class StartupLoadingScreen : LoadingScreen
    {
        private Vector2 titlePos;
        private Vector2 loadingPos;
        private string title;

        private Texture2D loadingSpinner;
        private Rectangle spinnerRect;
        private Vector2 spinnerOrigin;

        private Vector2 copyrightPos;

        private Texture2D cmPrintImage;
        private Vector2 cmPrintPos;

        BootUpIntro bootUpIntro;
        StartupIntro startupIntro;

        // Load Functionality is done in a separate thread.
        ThreadStart ThreadLoad = delegate()
        {
            // The delegate is a field initializer, so it can only reach static members. It runs
            // the game's load routine and then raises the static flag that marks the loading
            // thread as finished.
            LoadingScreen.game.ThreadLoad();
            // Signal load finished
            LoadingScreen.bLoadingThreadFinished = true;
        };

        public StartupLoadingScreen()
        {               
            // These three menu boxes are stored in the shared static slots of the base screen
            // type, so later screens reuse these instances.
            globalSharedScreen = new CMAMenuBox();
            globalSharedScreen.bLoadBackground = true;

            globalSharedPopup = new CMAMenuBox();

            globalSharedSystemPopup = new CMAMenuBox();

            // The target rectangle must be set before titlePos and the shared screen are placed,
            // since both read targetRect.
            SetTargetRectCentered(1024, 576);
            // Setup global shared screen
            globalSharedScreen.SetScreen(this, this, null);
            SetSharedScreen(globalSharedScreen);

            // Must setup loading screen before it draws for first time since no Init called
            title = "LOADING";

            // The title sits 16 pixels right of and 4 pixels below the target rectangle's top-left
            // corner.
            titlePos = new Vector2(targetRect.X + 16, targetRect.Y+4);

            bootUpIntro = new BootUpIntro();
            startupIntro = new StartupIntro();

            // Clearing the completion flag makes the loader wait until the intros finish or are
            // skipped.
            bAnimationComplete = false;
        }

        public override void Initialize()
        {            
        }

        public override void LoadContent()
        {
            loadingSpinner = TransitionScreen.game.Content.Load<Texture2D>("screens/mouse_head_icon_128");
            // The origin is the texture centre, so the spinner rotates about its middle and is
            // centred on (640, 360).
            spinnerOrigin = new Vector2(loadingSpinner.Width / 2, loadingSpinner.Height / 2);
            spinnerRect = new Rectangle(640, 360, loadingSpinner.Width, loadingSpinner.Height);

            Vector2 textSize = TransitionScreen.largeFont.MeasureString(title);
            // The loading text is centred across a 1280-wide area just below the spinner; text 200
            // wide gives X = 540.
            loadingPos = new Vector2((1280.0f - textSize.X) / 2.0f, spinnerRect.Y + spinnerRect.Height);

            globalSharedScreen.LoadContent(TransitionScreen.game);
            globalSharedPopup.LoadContent(TransitionScreen.game);
            globalSharedSystemPopup.LoadContent(TransitionScreen.game);

            Vector2 copyrightSize = TransitionScreen.smallFont.MeasureString(TransitionScreen.game.copyrightText);
            copyrightPos = new Vector2(targetRect.X + (targetRect.Width - copyrightSize.X) / 2, targetRect.Y + targetRect.Height - 42);

            cmPrintImage = TransitionScreen.game.Content.Load<Texture2D>("textures/UI/cm_print_image");
            cmPrintPos = new Vector2(targetRect.Left + 32, targetRect.Top + 48);

            bootUpIntro.LoadContent(TransitionScreen.game);
            startupIntro.LoadContent(TransitionScreen.game);
        }

        public override void Reset()
        {
            globalSharedScreen.Reset();

            // A fresh In transition drives the fade of the spinner and print image in Draw.
            StartTransition(TransitionScreen.defaultTransTime, ETransitionType.In, null);

            // Reset time for rotation of spinner
            time = 0.0f;

            bootUpIntro.Reset();
            startupIntro.Reset();
        }

        public override void Update(float totalSeconds)
        {
            // The base update runs first and keeps the transition state current before the intros
            // advance.
            base.Update(totalSeconds);

            // Move to loading state once splash screen is done
            if (SplashScreenGameComponent.DisplayComplete == true)
            {
                // The boot intro always plays to the end before the startup intro gets any
                // updates.
                if (bootUpIntro.bRunning == true)
                {
                    bootUpIntro.Update(totalSeconds);
                }
                else if (startupIntro.bRunning == true)
                {
                    startupIntro.Update(totalSeconds);

                    // The base screen's skip permission is copied into the intro on every frame it
                    // runs.
                    if (bCanSkipAnimation == true)
                    {
                        startupIntro.bCanSkip = true;
                    }

                    // Pressing Start stops the intro and marks the animation complete in the same
                    // frame.
                    if (game.gameInput.IsNewButtonPress(Buttons.Start) == true)
                    {
                        startupIntro.Stop();
                        LoadingScreen.bAnimationComplete = true;
                    }
                }
                else
                {
                    // With both intros finished, loading can hand over as soon as the load thread
                    // is done.
                    LoadingScreen.bAnimationComplete = true; // We won't have to wait to start the game
                }
            }
        }

        public override void LoadingDone()
        {
            globalSharedScreen.LoadComplete();

            // The current screen is re-shown through this helper before the startup menu is
            // pushed.
            game.screenSystem.ShowScreenHack(this);

            if (TransitionScreen.game.bUseMenu == true)
            {
                game.screenSystem.ShowScreen(game.gameSetup.startupMenuScreen);
            }
            else
            {
                game.screenSystem.ShowScreen(game.gameSetup.startupMenuScreen);
            }

            // The game is told that threaded loading is over only after the next screen has been
            // queued.
            TransitionScreen.game.ThreadLoadingDone();
        }

        public override void DrawTransition(float totalSeconds)
        {
            // While an intro runs it replaces the whole transition drawing, so the base draw and
            // DrawLast are skipped.
            if (bootUpIntro.bRunning == true)
            {
                bootUpIntro.Draw(totalSeconds);
                return;
            }
            else if (startupIntro.bRunning == true)
            {
                startupIntro.Draw(totalSeconds);
                return;
            }

            base.Draw(totalSeconds);

            // Draw loading transition
            DrawLast(totalSeconds);
        }

        public override void Draw(float totalSeconds)
        {
            if (bootUpIntro.bRunning == true)
            {
                bootUpIntro.Draw(totalSeconds);

                // Sleeping 10 ms after each frame gives CPU time to other threads, such as the
                // loader.
                System.Threading.Thread.Sleep(10);

                return;
            }
            else if (startupIntro.bRunning == true)
            {
                startupIntro.Draw(totalSeconds);

                System.Threading.Thread.Sleep(10);

                return;
            }

            if (sharedScreen != null)
            {
                sharedScreen.Draw(TransitionScreen.game.spriteBatch);
            }

            float transitionValue = GetTransitionValue(); // Draw the logo fade in when transitioning

            Color imageColor = Color.White;
            // The image alpha follows the transition: a transition value of 0.5 gives alpha 127.
            imageColor.A = (byte)(transitionValue * 255);

            TransitionScreen.game.spriteBatch.Begin();
            // Draw the rotating spinner and the print image
            TransitionScreen.game.spriteBatch.Draw(loadingSpinner, spinnerRect, null, imageColor, time, spinnerOrigin, SpriteEffects.None, 0.0f);
            // The print image also scales with the transition value, so it grows from nothing to
            // full size as it fades in.
            TransitionScreen.game.spriteBatch.Draw(cmPrintImage, cmPrintPos, null, imageColor, 0.0f, Vector2.Zero, transitionValue, SpriteEffects.None, 0.0f);

            // Fade key text in and out with sin curve
            float fade = (float)Math.Abs(Math.Sin(time * 4));

            Color textColor = Color.White;
            textColor.A = (byte)(255 * fade);

            // The guard avoids dividing by zero before any load weight is registered; 30 of 120
            // gives 25 percent.
            if (TransitionScreen.game.totalLoadWeight > 0)
            {
                TransitionScreen.game.loadProgress = (TransitionScreen.game.currLoadWeight * 100) / TransitionScreen.game.totalLoadWeight;
            }

            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.largeFont,
                    title + " " + TransitionScreen.game.loadProgress + "%",
                    loadingPos,
                    textColor);

            TransitionScreen.game.spriteBatch.DrawString(TransitionScreen.smallFont,
                    TransitionScreen.game.copyrightText,
                    copyrightPos, Color.White);

            TransitionScreen.game.spriteBatch.End();

            // DrawLast runs after the sprite batch is ended, layering the transition overlay on
            // top.
            DrawLast(totalSeconds);

            System.Threading.Thread.Sleep(10);
        }
    }
}
