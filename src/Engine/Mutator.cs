/*
 * Timer that calls Run every runTime seconds as Gameplay updates it. Init sets the period, and a
 * period of zero or less turns the mutator off. A new mutator has a zero period, so it does
 * nothing until Init is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using ObmeDor.Engine;

namespace ObmeDor.Engine
{
    public class Mutator
    {
        private float timer;
        protected float runTime;
        private float startingRunTime;

        public Mutator()
        {
            Reset();
        }

        public void Reset()
        {
            timer = 0.0f;
            // Reset restores the period from the Init value, so any change a subclass made to
            // runTime is undone.
            runTime = startingRunTime;
        }

        public virtual void Init(float runTime)
        {
            startingRunTime = runTime;
            Reset();
        }

        public void Update(float time)
        {
            timer += time;

            // At most one Run happens per Update, even when a long frame covers several periods.
            if (runTime > 0 && timer >= runTime)
            {
                Run();
                // Subtracting keeps the overshoot: with runTime 2 and a timer of 2.5, Run fires
                // and the timer continues from 0.5.
                timer -= runTime;
            }
        }

        public virtual void Run()
        {
        }
    }
}
