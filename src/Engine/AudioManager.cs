/*
 * An abstract audio contract. GameEngine creates the concrete subclass from the class name in its
 * setup data and calls LoadAudio with itself in its constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace ObmeDor.Engine
{
    public abstract class AudioManager
    {
        /// <summary>
        /// When set, sound effects are neither loaded nor played.
        /// </summary>
        public bool bBypass;

        public abstract void LoadAudio(GameEngine game);
        public abstract void PlayMenuSelectionChange();
        public abstract void PlayMenuSelect();
        public abstract void PlayMenuInvalid();
        public abstract void UpdateAudioLevels();
        public abstract void PlaySong(int index);
        public abstract void PauseSong(bool bPause);
    }
}
