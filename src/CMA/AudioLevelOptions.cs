/*
 * A pop-up menu for three volume levels held in the save data: game sound, game music and menu
 * sound, each kept between 0 and 10. InitMenu creates three items and binds each item's left and
 * right input to a down/up pair. Every step that succeeds changes the save-data value, rewrites
 * that item's label and has the audio manager reapply the levels at once. Reset refreshes the
 * labels and takes a snapshot of the three values, and ExitScreen requests a save only when a
 * value differs from that snapshot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    public class AudioLevelOptions : PopUpMenu
    {
        /// <summary>
        /// Values captured in the latest Reset; ExitScreen compares the live save-data volumes
        /// against these to decide whether a save is needed.
        /// </summary>
        int savedSoundLevel;
        int savedMusicLevel;
        int savedMenuLevel;

        public AudioLevelOptions() :
            base("AudioLevelsQuickMenu", "Audio Levels")
        { 
            SetTargetRectCentered(640, 256);

            ResetGamePadInstruction();
            AddGamePadInstruction(EGamePadTextureID.DPad, "Change Volume  ");
            AddGamePadInstruction(EGamePadTextureID.B, "Back");
        }

        public override void InitMenu()
        {
            AddMenuItem("Game Sound Volume", null);
            AddMenuItem("Game Music Volume", null);
            AddMenuItem("Menu Sound Volume", null);

            // Item indices 0, 1 and 2 follow the AddMenuItem order above and are the same indices
            // the Update...Text methods rename, so reordering items means changing all three
            // places together.
            SetLeftRightFunctions(0, 
                SoundLevelDown,
                SoundLevelUp);
            SetLeftRightFunctions(1, 
                MusicLevelDown,
                MusicLevelUp);
            SetLeftRightFunctions(2, 
                MenuLevelDown,
                MenuLevelUp);
        }

        public override void Reset()
        {
            UpdateSoundLevelText();
            UpdateMusicLevelText();
            UpdateMenuLevelText();

            // The snapshot is taken before base.Reset and holds the levels as they were when the
            // menu opened.
            savedSoundLevel = GameData.saveGameContainer.saveGameData.soundVolume;
            savedMusicLevel = GameData.saveGameContainer.saveGameData.musicVolume;
            savedMenuLevel = GameData.saveGameContainer.saveGameData.menuVolume;
            
            base.Reset();   
        }

        public void UpdateSoundLevelText()
        {
            SetMenuItemName(0, "Game Sound Volume: " + GameData.saveGameContainer.saveGameData.soundVolume);
        }

        public void UpdateMusicLevelText()
        {
            SetMenuItemName(1, "Game Music Volume: " + GameData.saveGameContainer.saveGameData.musicVolume);
        }

        public void UpdateMenuLevelText()
        {
            SetMenuItemName(2, "Menu Sound Volume: " + GameData.saveGameContainer.saveGameData.menuVolume);
        }

        public void SoundLevelDown()
        {
            // The guard holds the level at 0: pressing down at 0 changes nothing and skips both
            // the label refresh and the audio update.
            if (GameData.saveGameContainer.saveGameData.soundVolume > 0)
            {
                --GameData.saveGameContainer.saveGameData.soundVolume;
                UpdateSoundLevelText();
                // Applying the level immediately lets the change be heard while the menu is still
                // open, before anything is saved.
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public void SoundLevelUp()
        {
            // The upper limit is 10: from 9 one press gives 10, and further presses do nothing.
            if (GameData.saveGameContainer.saveGameData.soundVolume < 10)
            {
                ++GameData.saveGameContainer.saveGameData.soundVolume;
                UpdateSoundLevelText();
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public void MusicLevelDown()
        {
            if (GameData.saveGameContainer.saveGameData.musicVolume > 0)
            {
                --GameData.saveGameContainer.saveGameData.musicVolume;
                UpdateMusicLevelText();
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public void MusicLevelUp()
        {
            if (GameData.saveGameContainer.saveGameData.musicVolume < 10)
            {
                ++GameData.saveGameContainer.saveGameData.musicVolume;
                UpdateMusicLevelText();
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public void MenuLevelDown()
        {
            if (GameData.saveGameContainer.saveGameData.menuVolume > 0)
            {
                --GameData.saveGameContainer.saveGameData.menuVolume;
                UpdateMenuLevelText();
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public void MenuLevelUp()
        {
            if (GameData.saveGameContainer.saveGameData.menuVolume < 10)
            {
                ++GameData.saveGameContainer.saveGameData.menuVolume;
                UpdateMenuLevelText();
                TransitionScreen.game.audioManager.UpdateAudioLevels();
            }
        }

        public override void ExitScreen()
        {
            // Only final values are compared: raising music from 5 to 6 and back to 5 leaves all
            // three equal to the snapshot, so no save is requested.
            if (savedSoundLevel != GameData.saveGameContainer.saveGameData.soundVolume ||
                savedMusicLevel != GameData.saveGameContainer.saveGameData.musicVolume ||
                savedMenuLevel != GameData.saveGameContainer.saveGameData.menuVolume)
            {
                TransitionScreen.game.RequestSaveGame();
            }

            base.ExitScreen();
        }
    }
}
