/*
 * Schedules motion-graphics objects on a clock. AddObject records each object's start and length.
 * Update advances the clock, activates every object whose start has been reached, and updates the
 * active ones; Draw draws only those. The timeline is itself an MGBaseObject, so it can be nested.
 * It stays idle until Play, and at its end it either restarts or reports inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using ObmeDor.Engine;

namespace ObmeDor.MotionGraphics
{
    public class TimeLine : MGBaseObject
    {
        public bool bLoop;
        public bool bPlaying;

        /// <summary>
        /// Next object in mgObjects not yet activated. This relies on the list being in start-time
        /// order.
        /// </summary>
        private int index;
        private List<MGBaseObject> mgObjects = new List<MGBaseObject>();
        private List<MGBaseObject> activeObjects = new List<MGBaseObject>();

        /// <summary>
        /// Starts with the clock at zero but not playing.
        /// </summary>
        public TimeLine(float len, bool loop)
        {
            length = len;
            bLoop = loop;

            Reset();
        }

        public void AddObject(MGBaseObject mgObject, float start, float length)
        {
            mgObject.startTime = start;
            mgObject.length = length;

            mgObjects.Add(mgObject);
        }

        public void Play()
        {
            bPlaying = true;
            Update(0.0f);
        }

        public override void Pause()
        {
            bPlaying = false;

            int count = mgObjects.Count;
            MGBaseObject mgObject = null;

            for (int i = 0; i < count; ++i)
            {
                mgObject = mgObjects[i];
                mgObject.Pause();
            }
        }

        public override void Resume()
        {
            bPlaying = true;

            int count = mgObjects.Count;
            MGBaseObject mgObject = null;

            for (int i = 0; i < count; ++i)
            {
                mgObject = mgObjects[i];
                mgObject.Resume();
            }
        }

        public void Stop()
        {
            bPlaying = false;

            int count = mgObjects.Count;
            MGBaseObject mgObject = null;

            for (int i = 0; i < count; ++i)
            {
                mgObject = mgObjects[i];
                mgObject.Pause();
            }

            Reset();
        }

        public override void Init(float timeSeconds)
        {
            Reset();
            time = timeSeconds;
        }

        public override void Reset()
        {
            time = 0.0f;
            index = 0;

            activeObjects.Clear();
        }

        public override void LoadContent(Game game)
        {
            int count = mgObjects.Count;
            MGBaseObject mgObject = null;

            for (int i = 0; i < count; ++i)
            {
                mgObject = mgObjects[i];
                mgObject.LoadContent(game);
            }
        }

        public override bool Update(float timeSeconds)
        {
            // A timeline that has not been played, or was paused or stopped, reports inactive.
            if (!bPlaying)
                return false;

            bool isActive;
            time += timeSeconds;

            float start = 0.0f;

            // Several objects can activate in one call, including all that share a start time. The
            // loop stops at the first object that lies in the future, or at the sentinel once the
            // list is used up.
            do
            {
                if (index >= mgObjects.Count)
                {
                    start = time + 1.0f;  // Nothing left to run so exit while loop.
                }
                else
                {
                    MGBaseObject mgObject = mgObjects[index];
                    start = mgObject.startTime;

                    if (start <= time)
                    {
                        // An object whose start has already passed starts with the elapsed
                        // difference. For example, start 5.0 reached at time 5.3 is initialised
                        // with 0.3.
                        mgObject.Init(time - mgObject.startTime);
                        activeObjects.Add(mgObject);
                        ++index;
                    }
                }
            } while (start <= time);

            if (time > length)
            {
                if (bLoop)
                {
                    // Stop pauses every object and resets the clock, index and active list, and
                    // Play then reactivates the objects that start at zero. Time past the end is
                    // dropped, so a clock of 20.05 on a 20-second loop restarts at 0.
                    Stop();
                    Play();
                }
                else
                    return false;
            }

            // Objects that report inactive are removed, and stepping i back keeps the next object
            // from being skipped.
            for (int i = 0; i < activeObjects.Count; ++i)
            {
                isActive = activeObjects[i].Update(timeSeconds);

                if (!isActive)
                {
                    activeObjects.RemoveAt(i);
                    --i;
                }
            }

            return true;
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            for (int i = 0; i < activeObjects.Count; ++i)
            {
                activeObjects[i].Draw(spriteBatch, timeSeconds);
            }
        }
    }
}
