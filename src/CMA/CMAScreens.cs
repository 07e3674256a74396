/*
 * Registers each of the game's screens and popups with the screen system through static field
 * initializers. Each field builds one screen instance, passes it to RegisterScreen under a string
 * key, and keeps the key that comes back, so other code can show a screen by naming the field. The
 * registrations go into a static list that the ScreenSystem constructor copies into its lookup
 * dictionary, so they must have run before a ScreenSystem is built; anything registered later is
 * not seen by that instance. The award notifier is kept apart from that list.
 */
using System;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class CMAScreens : ScreenSystem
    {
        /// <summary>
        /// Only one instance of each screen is created here, and that instance is reused each time
        /// its key is shown. Keys must be unique, because the ScreenSystem constructor adds them to
        /// a dictionary with Add, which throws on a repeated key.
        /// </summary>
        public static  String ContentLoadScreen           = RegisterScreen("ContentLoadScreen", new ContentLoadScreen());
        public static  String PlayerSelectScreen          = RegisterScreen("PlayerSelectScreen", new PlayerSelectScreen());
        public static  String MainQuickMenu               = RegisterScreen("MainQuickMenu", new MainQuickMenu());
        public static  String GameMenu                    = RegisterScreen("GameMenu", new GameMenu());
        public static  String GameModePopupMenu           = RegisterScreen("GameModePopupMenu", new GameModePopupMenu());
        public static  String DifficultyPopupMenu         = RegisterScreen("DifficultyPopupMenu", new DifficultyPopupMenu());
        public static  String MapSelectPopupMenu          = RegisterScreen("MapSelectPopupMenu", new MapSelectPopupMenu());
        public static  String ProgramModsPopupMenu        = RegisterScreen("ProgramModsPopupMenu", new ProgramModsPopupMenu());
        public static  String InformationPopupMenu        = RegisterScreen("InformaitonPopupMenu", new InformationPopup());
        public static  String MapLightingPopupMenu        = RegisterScreen("MapLightingPopupMenu", new MapLightingPopupMenu());
        public static  String ProjectionPopupMenu         = RegisterScreen("ProjectionPopupMenu", new ProjectionPopupMenu());
        public static  String TrainingPopupMenu           = RegisterScreen("TrainingPopupMenu", new TrainingPopup());
        /// <summary>
        /// A field holds the string passed to RegisterScreen, not its own name: this one holds
        /// "GameScreen", so a lookup by literal text must use that key, or simply use the field.
        /// </summary>
        public static  String CMAGameScreen               = RegisterScreen("GameScreen", new ArenaGameScreen());
        public static  String GameOverScreen              = RegisterScreen("GameOverScreen", new GameOverScreen());
        public static  String ConfirmationMenu            = RegisterScreen("ConfirmationMenu", new ConfirmationPopupMenu());
        public static  String HelpOptionsMenu             = RegisterScreen("HelpOptionsMenu", new HelpOptionsMenu());
        public static  String ControlsScreen              = RegisterScreen("ControlsScreen", new ControlsScreen());
        public static  String CreditsScreen               = RegisterScreen("CreditsScreen", new CreditsScreen());
        public static  String HowToPlayScreen             = RegisterScreen("HowToPlayScreen", new HowToPlayScreen());
        public static  String HowToPlayContents           = RegisterScreen("HowToPlayContents", new HowToPlayContents());
        public static  String AudioLevelOptions           = RegisterScreen("AudioLevelOptions", new AudioLevelOptions());
        /// <summary>
        /// The key stored here is "HUDPositionMenu", the string given to RegisterScreen, so it
        /// differs from the field's own name.
        /// </summary>
        public static  String HUDPositionScreen           = RegisterScreen("HUDPositionMenu", new HUDPositionMenu());
        public static  String PlayerSettingsScreen        = RegisterScreen("PlayerSettingsScreen", new PlayerSettingsScreen());
        public static  String GalleryScreen               = RegisterScreen("GalleryScreen", new GalleryScreen());
        public static  String OriginBookScreen            = RegisterScreen("OriginBookScreen", new OriginBookScreen());
        public static  String StoreScreen                 = RegisterScreen("StoreScreen", new StoreScreen());
        public static  String ScoresScreen                = RegisterScreen("ScoresScreen", new ScoresScreen());
        public static  String ProgressScreen              = RegisterScreen("ProgressScreen", new ProgressScreen());
        public static  String AwardsScreen                = RegisterScreen("AwardsScreen", new AwardsScreen());
        public static  String DebugMenu                   = RegisterScreen("DebugMenu", new DebugMenu());
        public static  String MusicPlayerScreen           = RegisterScreen("MusicPlayerScreen", new MusicPlayerScreen());
        public static  String PausePopupMenu              = RegisterScreen("PausePopupMenu", new PausePopupMenu());
        public static  String GameOverPopupMenu           = RegisterScreen("GameOverPopupMenu", new GameOverPopupMenu());
        public static  String ExitGamePurchaseMenu        = RegisterScreen("ExitGamePurchaseMenu", new ExitGamePurchaseMenu());
        /// <summary>
        /// SetAwardNotifier keeps the notifier in a single static slot, where a later call would
        /// replace it, and returns the name without adding the notifier to the screen list.
        /// GetScreen therefore cannot find it by this key, and ScreenSystem loads, updates and
        /// draws it through separate calls.
        /// </summary>
        public static  String AwardNotifierPopup          = SetAwardNotifier("AwardNotifierPopup", new CMAAwardNotifier());
    }
}
