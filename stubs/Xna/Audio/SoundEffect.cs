// Stand-in for XNA Game Studio 3.1: sound effects. Nothing is heard; an instance keeps the play
// state the game reads back.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState { Playing, Paused, Stopped }

    public class InstancePlayLimitException : Exception
    {
    }

    public class SoundEffect
    {
        internal SoundEffect()
        {
        }

        public bool Play(float volume, float pitch, float pan)
        {
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public class SoundEffectInstance : IDisposable
    {
        internal SoundEffectInstance()
        {
            State = SoundState.Stopped;
        }

        public SoundState State { get; private set; }
        public bool IsLooped { get; set; }
        public float Pan { get; set; }
        public float Pitch { get; set; }
        public float Volume { get; set; }

        public void Play()
        {
            // State stays Playing until Stop, Pause or Dispose, even for a sound that is not
            // looped, unlike XNA, where the state returns to Stopped once the sound ends.
            State = SoundState.Playing;
        }

        public void Pause()
        {
            State = SoundState.Paused;
        }

        public void Resume()
        {
            State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }

        public void Dispose()
        {
            State = SoundState.Stopped;
        }
    }
}
