/*
 * Static timing helpers: a stopwatch based on wall-clock ticks, and a frame-rate counter that
 * relies on Draw being called once per rendered frame and Update once per game tick.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObmeDor.Core
{
    #region Utils
    public static class Utils
    {
        static long startTime = 0;
        static long endTime = 0;
        public static int frameRate = 0;
        public static int frameCounter = 0;
        public static TimeSpan elapsedTime = TimeSpan.Zero;

        public static void StartBenchmark()
        {
            startTime = System.DateTime.Now.Ticks;
        }

        public static double StopBenchmark()
        {
            endTime = System.DateTime.Now.Ticks;

            double returnValue = endTime - startTime;
            // DateTime ticks are 100 nanoseconds each, so multiplying by 0.0001 gives
            // milliseconds; 50,000 ticks become 5 ms.
            returnValue = returnValue * 0.0001;

            return returnValue;
        }

        public static void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second instead of zeroing keeps the overshoot, so 1.016 s leaves
                // 0.016 s toward the next reading.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public static void Draw(GameTime gameTime)
        {
            frameCounter++;
        }
    }
    #endregion
}
