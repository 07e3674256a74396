/*
 * The XNA Game subclass that builds the game's services from class names in GameSetup.xml and runs
 * the per-frame update and draw. Until loading ends, bLoading routes both of them to the loading
 * screen. With threaded loading, the constructor only raises the loading flags, and ThreadLoad
 * then runs the construct, initialize and load-content steps. Loading ends only after both
 * ThreadLoadingDone and SaveLoadingDone have been called. Saves are queued by RequestSaveGame and
 * carried out in a later Update. Storage device selection goes through asynchronous Guide
 * callbacks, and any storage failure falls back to in-memory save data and queues a warning popup.
 */
using System;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;


using BloomPostprocess;
using SunBurn;
using SunBurn.Content;

using ObmeDor.Engine;
using ObmeDor.CMA;
using ObmeDor.CMA.GameObjects;

using ObmeDor.Core;

namespace ObmeDor.Engine
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GameEngine : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;

        public GameSetup gameSetup;

        public GameInput gameInput;
        public ScreenSystem screenSystem;
        public SaveGameContainer saveGameContainer;
        public ExceptionReporter exceptionReporter;

        public bool bUseMenu;
        public bool bUseXboxLive;
        public bool bUseThreadedLoading;

        public AudioManager audioManager;
        public LoadingScreen loadingScreen;

        /// <summary>
        /// This stays null until a selector callback returns a device. Both the load and save paths
        /// open the selector while it is null.
        /// </summary>
        private StorageDevice storageDevice;
        private Object stateobj;
        /// <summary>
        /// This holds the last seen connection state, so a disconnect is reported only on the
        /// change from connected to disconnected.
        /// </summary>
        public bool bStorageDeviceWasConnected;
        /// <summary>
        /// Once set, nothing in this class clears it, so every later RequestSaveGame returns
        /// without saving.
        /// </summary>
        private bool bFileIODeclined;

        /// <summary>
        /// This queues the disconnected-storage warning until the Guide is closed.
        /// </summary>
        private bool bShowSavingDisbled;

        /// <summary>
        /// bSaveLoaded and bThreadLoading are the two conditions UpdateLoading waits on before
        /// leaving the loading phase.
        /// </summary>
        private bool bSaveLoaded;
        private bool bSaveRequested;
        /// <summary>
        /// While this is set, Draw shows the saving banner.
        /// </summary>
        private bool bSaveGameSaving;
        private bool bThreadLoading;
        private bool bLoading;

        private Rectangle savingRect;
        private string savingText;
        private Vector2 savingTextPos;

        public GameTime gameTime;
        public float totalTime;

        public SafeZoneRenderer safeZoneRenderer;

        public string versionText;
        public string copyrightText;

        public VisualizationData vizData;

        //Bloom
        public BloomComponent bloom;
        int bloomSettingsIndex;

        //Divied loading up
        public int loadProgress;
        public int currLoadWeight;
        public int totalLoadWeight;

        private CheckAwardDelegate checkAwardFunction;

        public delegate void CheckAwardDelegate();

        /// <summary>
        /// This is the trial state last passed to the screen system, used to detect a purchase or
        /// other change while running.
        /// </summary>
        public bool bLastTrialMode;

        public GameEngine()
            : base()
        {
            versionText = "Version 1.5 [2010.01.28]";
            copyrightText = "Copyright & TM 2008-2010 Sample Games";

            bUseMenu = true;
            bUseThreadedLoading = true;

            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_3_0;
            graphics.MinimumVertexShaderProfile = ShaderProfile.VS_3_0;
            graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(PrepareDeviceSettings);
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            graphics.ApplyChanges();

            // These static links are set before any screen, save container or renderer object is
            // created from the setup data.
            Renderer.game = this;
            TransitionScreen.game = this;
            SaveGameContainer.game = this;

            gameInput = new GameInput();
            safeZoneRenderer = new SafeZoneRenderer();

            bLastTrialMode = Guide.IsTrialMode;

            //Load the enumclasses before we run
            gameSetup = GameSetup.LoadGameClasses("Content/xmlData/GameSetup.xml");

            // CreateObjectByName builds the type named in the setup data. The cast requires that
            // type to derive from LoadingScreen.
            loadingScreen = (LoadingScreen)Core.Core.CreateObjectByName(gameSetup.loadingScreenClass);

            vizData = new VisualizationData();
            MediaPlayer.IsVisualizationEnabled = true;

            audioManager = (AudioManager)Core.Core.CreateObjectByName(gameSetup.audioManagerClass);
            audioManager.LoadAudio(this);

            exceptionReporter = new ExceptionReporter();

            GameData.LoadSunburn();

            Components.Add(new GamerServicesComponent(this));

            bUseXboxLive = true;

            // On the threaded path, the screen system and save container are not created here.
            // Until ThreadLoad creates them, Update and Draw must stay on the loading branch.
            if (bUseThreadedLoading)
            {
                ////////////////       THREADED LOADING     ////////////////
                bLoading = true;
                bThreadLoading = true;
            }
            else
            {
                ////////////////       NON-THREADED LOADING     ////////////////
                ThreadConstructor();
                // Both branches show the same startup screen.
                if(bUseMenu)
                {
                    screenSystem.ShowScreen(gameSetup.startupMenuScreen);
                }
                else
                {
                    screenSystem.ShowScreen(gameSetup.startupMenuScreen);
                }
            }
        }
        
        private void PrepareDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PlatformContents;
        }

        public void SetBloomSettingsIndex(int index)
        {
            // The index wraps around the preset count. With 7 presets, an index of 8 selects
            // preset 1.
            bloomSettingsIndex = index % BloomSettings.PresetSettings.Length;
            bloom.Settings = BloomSettings.PresetSettings[bloomSettingsIndex];
        }

        public void ThreadConstructor()
        {
            screenSystem = (ScreenSystem)Core.Core.CreateObjectByName(gameSetup.gameScreensClass);
            saveGameContainer = (SaveGameContainer)Core.Core.CreateObjectByName(gameSetup.saveGameContainerClass);

            // The handler belongs to the save container, so this subscription can only follow the
            // container's creation.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(saveGameContainer.SignedInEvent);

            gameTime = new GameTime();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // On the threaded path, ThreadInitialize runs later, from ThreadLoad.
            if (bUseThreadedLoading == false)
            {
                ThreadInitialize();
            }
            base.Initialize();
        }

        private void ThreadInitialize()
        {
            // Input is updated once with no GameTime, before any frame has run.
            gameInput.Update(null);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            TransitionScreen.fadeTexture = Content.Load<Texture2D>("sprites/white64sqr");
            safeZoneRenderer.texture = Content.Load<Texture2D>("sprites/white64sqr");
            TransitionScreen.smallFont = Content.Load<SpriteFont>(gameSetup.smallFont);
            TransitionScreen.mediumFont = Content.Load<SpriteFont>(gameSetup.mediumFont);
            TransitionScreen.largeFont = Content.Load<SpriteFont>(gameSetup.largeFont);
            // These override the line spacing stored in the font files. The popups position text
            // by these values.
            TransitionScreen.smallFont.LineSpacing = 32;
            TransitionScreen.mediumFont.LineSpacing = 40;
            TransitionScreen.largeFont.LineSpacing = 70;
            TransitionScreen.defaultFont = TransitionScreen.smallFont;
            TransitionScreen.defaultMenuFont = TransitionScreen.largeFont;
            TransitionScreen.gamePadTextures = (GamePadTextures)ObmeDor.Core.Core.CreateObjectByName(gameSetup.gamePadTexturesClass);
            TransitionScreen.gamePadTextures.LoadTexture(this);
            
            savingRect = new Rectangle(0, 330, 1280, 60);
            savingText = "...SAVING...";
            // The text is centred on 640,360, the middle of the 1280x720 back buffer and of the
            // 60-pixel band drawn from y 330 to 390.
            Vector2 textSize = TransitionScreen.largeFont.MeasureString(savingText);
            savingTextPos = new Vector2(640, 360);
            savingTextPos.X -= textSize.X / 2;
            savingTextPos.Y -= textSize.Y / 2;

            exceptionReporter.LoadContent(this);

            bloom = new BloomPostprocess.BloomComponent(this, Content);
            bloom.Initialize();
            // Preset 5 is chosen before bloom.LoadContent runs.
            SetBloomSettingsIndex(5);
            bloom.LoadContent();

            loadingScreen.LoadContent();
            loadingScreen.Reset();

            if (bUseThreadedLoading == false)
            {
                ThreadLoadContent();
            }
        }

        private void ThreadLoadContent()
        {
            screenSystem.LoadContent(this);

            LoadingScreen.bCanSkipAnimation = true;
            // This first spins until the loading screen reports its animation complete. It then
            // retries RequestLoadGame, which returns false only while the Guide is visible.
            while (LoadingScreen.bAnimationComplete == false)
            {
            }
            while (RequestLoadGame() == false)
            {
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        public void ThreadLoad()
        {
            if (bUseThreadedLoading == true)
            {
                ThreadConstructor();
                ThreadInitialize();
                ThreadLoadContent();

                GameData.sunburnRenderer.Draw(0);
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            this.gameTime = gameTime;
            float totalSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            totalTime += totalSeconds;
            gameInput.Update(gameTime);

            // RequestSaveGame only raises the flags, so a request made during a frame's screen
            // update gets one Draw with the banner before the save runs here on the next Update.
            if (bSaveGameSaving && bSaveRequested)
            {
                DoSaveGame();
                bSaveRequested = false;
            }
            // The queued warning is shown once the Guide is closed. Returning here skips the rest
            // of this frame's update, including base.Update.
            if (bShowSavingDisbled && !Guide.IsVisible)
            {
                screenSystem.ShowSystemPopup(SystemWarning.StorageDeviceDisconnected, -1);
                bShowSavingDisbled = false;
                return;
            }
            else if (storageDevice != null && !Guide.IsVisible)
            {
                if (bStorageDeviceWasConnected && !storageDevice.IsConnected)
                {
                    FileIODeclined();
                }
                bStorageDeviceWasConnected = storageDevice.IsConnected;
            }

            if (IsActive && !exceptionReporter.bActive)
            {
                if (bUseXboxLive)
                {
                    // bLastTrialMode changes only once the screen system exists, so a trial change
                    // seen earlier is passed on when it does.
                    if (bLastTrialMode != Guide.IsTrialMode)
                    {
                        if (screenSystem != null)
                        {
                            bLastTrialMode = Guide.IsTrialMode;
                            screenSystem.SetNewTrialModeState(bLastTrialMode);
                        }
                    }
                }

                if (!Guide.IsVisible)
                {
                    if (bLoading)
                    {
                        // If storage was declined during loading, the save side is marked done and
                        // the warning is queued. SaveLoadingDone may end loading in the same
                        // frame.
                        if (bFileIODeclined)
                        {
                            SaveLoadingDone();
                            bShowSavingDisbled = true;
                        }
                        if (loadingScreen.IsTransitioning())
                        {
                            loadingScreen.UpdateTransition(totalSeconds);
                        }
                        else
                        {
                            loadingScreen.Update(totalSeconds);
                        }
                    }
                    else
                    {
                        // Any other exception hands control to exceptionReporter. While its
                        // bActive is set, Update skips the screen system and Draw shows the report
                        // instead.
                        try
                        {
                            MediaPlayer.GetVisualizationData(vizData);
                            screenSystem.Update(totalSeconds);
                        }
                        catch (InstancePlayLimitException)
                        {
                        }
                        catch (System.Exception e)
                        {
                            exceptionReporter.SetException(e);
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            float totalSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            graphics.GraphicsDevice.Clear(Color.Black);

            // Draw anything using the spriteBatch
            if (bLoading)
            {
                loadingScreen.Draw(totalSeconds);
                if (loadingScreen.IsTransitioning())
                    loadingScreen.DrawTransition(totalSeconds);
            }
            else
            {
                if (exceptionReporter.bActive)
                {
                    exceptionReporter.Draw();
                }
                else
                {
                    screenSystem.Draw(spriteBatch, totalSeconds);
                }
            }
            // The saving banner is drawn over everything except the safe-zone overlay drawn after
            // it.
            if (bSaveGameSaving)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(TransitionScreen.fadeTexture, savingRect, Color.Black);
                spriteBatch.DrawString(TransitionScreen.largeFont, savingText, savingTextPos, Color.White);
                spriteBatch.End();
            }
            safeZoneRenderer.Draw(totalSeconds);

            base.Draw(gameTime);
        }

        public void RequestSaveGame()
        {
            // A request made while the Guide is open or in trial mode is dropped, not queued.
            if (Guide.IsVisible || Guide.IsTrialMode)
            {
                return;
            }
            if (bFileIODeclined)
            {
                return;
            }

            bSaveRequested = true;
            bSaveGameSaving = true;
        }

        private void DoSaveGame()
        {
            if (Guide.IsVisible || Guide.IsTrialMode)
            {
                return;
            }

            // With no device yet, the save goes through the selector callback GetDeviceSave;
            // bSaveGameSaving stays set until that callback has run.
            if (storageDevice == null)
            {
                storageDevice = null;
                stateobj = "GetDevice for Player One";
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(GetDeviceSave), stateobj);
            }
            else if(storageDevice.IsConnected)
            {
                // The save runs synchronously here. A throw from SaveGame is treated like a
                // declined device, and the banner flag is cleared either way.
                bSaveGameSaving = true;
                try { saveGameContainer.SaveGame(storageDevice); }
                catch
                {
                    FileIODeclined();
                }
                bSaveGameSaving = false;
            }
            else
            {
                FileIODeclined();
                bSaveGameSaving = false;
            }
        }

        public bool RequestLoadGame()
        {
            // Returning false is the only signal that asks the caller to retry. Every other path
            // returns true, even when the load finishes later in GetDeviceLoad.
            if (Guide.IsVisible)
            {
                //We do not have permission to load
                return false;
            }
            else if (storageDevice == null)
            {
                storageDevice = null;
                stateobj = "GetDevice for Player One";
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(GetDeviceLoad), stateobj);
            }
            else if (storageDevice.IsConnected)
            {
                try { saveGameContainer.LoadGame(storageDevice); }
                catch
                {
                    FileIODeclined();
                }
                // Loading is marked done even when LoadGame threw, since FileIODeclined has
                // already set up fallback data.
                SaveLoadingDone();
            }
            else
            {
                FileIODeclined();
            }
            return true;
        }

        /// <summary>
        /// Runs on the selector callback; if no device is chosen nothing is saved. Either way the
        /// saving banner is taken down.
        /// </summary>
        public void GetDeviceSave(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            if (storageDevice != null && storageDevice.IsConnected)
            {
                try { saveGameContainer.SaveGame(storageDevice); }
                catch
                {
                    FileIODeclined();
                }
            }
            bSaveGameSaving = false;
        }

        public void TryDeviceSelectionAgain(IAsyncResult result)
        {
            // This forwards to GetDeviceLoad, so a repeated selection follows the same load path.
            GetDeviceLoad(result);
        }

        public void GetDeviceLoad(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            if (storageDevice == null)
            {
                // When no device is chosen, FileIODeclined sets up the data. Its generic warning
                // flag is then cleared, because the StorageDeviceDeclined popup is shown here
                // instead.
                FileIODeclined();
                saveGameContainer.LoadGame(storageDevice);
                SaveLoadingDone();
                bShowSavingDisbled = false;
                screenSystem.ShowSystemPopup(SystemWarning.StorageDeviceDeclined, -1);
            }
            else if (storageDevice.IsConnected)
            {
                try { saveGameContainer.LoadGame(storageDevice); }
                catch
                {
                    FileIODeclined();
                }
                SaveLoadingDone();
            }
            else
            {
                FileIODeclined();
            }
        }

        private void FileIODeclined()
        {
            bFileIODeclined = true;
            // Data already in memory is kept. New save data is created only when none exists.
            if (saveGameContainer.HasSaveGameData() == false)
            {
                saveGameContainer.CreateNewSaveGame();
            }

            bShowSavingDisbled = true;
        }

        public bool Busy()
        {
            // Only the non-threaded path reports busy, and only until the save has loaded.
            if (bSaveLoaded == false && bUseThreadedLoading == false)
            {
                return true;
            }
            return false;
        }

        public void ThreadLoadingDone()
        {
            bThreadLoading = false;
            UpdateLoading();
        }

        public void SaveLoadingDone()
        {
            bSaveLoaded = true;
            UpdateLoading();
        }

        private void UpdateLoading()
        {
            // The two completion calls may arrive in either order. Whichever comes second advances
            // the screen system once and ends the loading phase.
            if (bSaveLoaded && bThreadLoading == false)
            {
                screenSystem.Update(0); //Advance to next screen
                bLoading = false;
            }
        }

        public void SetAwardFunction(CheckAwardDelegate function)
        {
            checkAwardFunction = function;
        }

        public void CheckAwards()
        {
            // Without a registered function, award checks do nothing.
            if (checkAwardFunction != null)
            {
                checkAwardFunction();
            }
        }

        public void AttempPurchase(int controllerIndex)
        {
            if (bUseXboxLive == false)
            {
                return;
            }

            if (Guide.IsVisible)
            {
                return;
            }

            bool bSignedIn = false;

            // The gamer is matched by controller index. A match without purchase privilege gets a
            // permissions popup, and no match at all gets the not-signed-in popup.
            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                SignedInGamer temp = Gamer.SignedInGamers[i];
                if ((int)temp.PlayerIndex == controllerIndex)
                {
                    bSignedIn = true;
                    if (temp.Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(temp.PlayerIndex);
                    }
                    else
                    {
                        screenSystem.ShowSystemPopup(SystemWarning.NoPermissionsToPurchase, controllerIndex);
                    }
                }
            }

            if (!bSignedIn)
            {
                screenSystem.ShowSystemPopup(SystemWarning.NotSignedIn, controllerIndex);
            }
        }

        public void SetGamerPresenceMode(GamerPresenceMode mode)
        {
            int count = Gamer.SignedInGamers.Count;
            SignedInGamer currGamer = null;
            // The mode is applied to every gamer currently signed in.
            for (int i = 0; i < count; i++)
            {
                currGamer = Gamer.SignedInGamers[i];
                currGamer.Presence.PresenceMode = mode;
            }
        }

        public void SetGamerPresenceModeValue(GamerPresenceMode mode, int value)
        {
            int count = Gamer.SignedInGamers.Count;
            SignedInGamer currGamer = null;
            for (int i = 0; i < count; i++)
            {
                currGamer = Gamer.SignedInGamers[i];
                currGamer.Presence.PresenceMode = mode;
                // The same value is set for every signed-in gamer.
                currGamer.Presence.PresenceValue = value;
            }
        }

    }
}
