/*
 * Plays a sound effect as a timed motion-graphics element whose volume, pitch and pan can be
 * driven by modifiers. Init restarts playback on a new SoundEffectInstance at the initial values.
 * Each Update adds elapsed time, converts it to a fraction of length, and lets any attached
 * modifier set the live value, which is then pushed to the instance. Update reads the instance
 * without a null check, so Init has to run before the first Update, while Pause and Resume do
 * nothing until then.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace ObmeDor.MotionGraphics
{
    public class MGSoundEffect : MGBaseObject
    {
        private SoundEffect soundEffect;
        public MGVarFloat volume, pitch, pan;
        private SoundEffectInstance instance;
        public bool bLoop;

        public MGSoundEffect(SoundEffect s, float initVolume, float initPitch, float intiPan, bool initLoop)
            : base()
        {
            volume = new MGVarFloat(1.0f);
            pitch = new MGVarFloat(1.0f);
            pan = new MGVarFloat(0.0f);

            soundEffect = s;
            // The initial values are also copied into value, so the fields hold them before Init
            // runs.
            volume.initial = initVolume;
            pitch.initial = initPitch;
            pan.initial = intiPan;
            volume.value = volume.initial;
            pitch.value = pitch.initial;
            pan.value = pan.initial;
            this.bLoop = initLoop;
        }

        public override void LoadContent(Game game)
        {
        }

        public override void Reset()
        {
        }

        public override void Init(float timeSeconds)
        {
            // The clock starts at the passed time, not at zero, and Update adds to it from there.
            time = timeSeconds;

            // Values go back to their initial settings so a modifier's changes from an earlier run
            // do not carry into this one.
            volume.value = volume.initial;
            pitch.value = pitch.initial;
            pan.value = pan.initial;

            // A restart disposes the instance of the last run, which stops it.
            if (instance != null)
            {
                instance.Dispose();
            }
            instance = soundEffect.CreateInstance();
            instance.Volume = volume.value;
            instance.Pitch = pitch.value;
            instance.Pan = pan.value;
            instance.IsLooped = this.bLoop;
            instance.Play();
        }

        public override void Pause()
        {
            if (instance != null)
            {
                instance.Pause();
            }
        }

        public override void Resume()
        {
            if (instance != null)
            {
                instance.Resume();
            }
        }

        public override bool Update(float timeSeconds)
        {
            time += timeSeconds;
            // Once time passes length, the sound is stopped and false is returned; at exactly
            // length it runs one more step with t equal to 1.
            if (time > length)
            {
                instance.Stop();
                return false;
            }
            else
            {
                // Fraction of the run; with length 2 and time 0.5, t is 0.25.
                float t = time / length;
                // When the state is not Playing, such as when paused or when a non-looping sound
                // has ended before length, Update returns false without touching the values.
                if (instance.State == SoundState.Playing)
                {
                    // Only values with a modifier are recalculated and sent to the instance; the
                    // others keep what Init set.
                    if (volume.mgModFloat != null)
                    {
                        volume.mgModFloat.UpdateValue(volume, t);
                        instance.Volume = volume.value;
                    }

                    if (pitch.mgModFloat != null)
                    {
                        pitch.mgModFloat.UpdateValue(pitch, t);
                        instance.Pitch = pitch.value;
                    }

                    if (pan.mgModFloat != null)
                    {
                        pan.mgModFloat.UpdateValue(pan, t);
                        instance.Pan = pan.value;
                    }

                    return true;
                }
                return false;
            }
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {

        }
    }
}
