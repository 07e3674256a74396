/*
 * Measures wall-clock intervals: StartBenchmark records the current time and StopBenchmark returns
 * the milliseconds elapsed since then.
 */
using System;
using Microsoft.Xna.Framework;
using ObmeDor.Engine;


namespace ObmeDor.Core
{
    public class LevelCore
    {
        private long startTime;
        private long endTime;

        public LevelCore()
        {
        }

        public void StartBenchmark()
        {
            startTime = DateTime.Now.Ticks;
        }

        public double StopBenchmark()
        {
            endTime = DateTime.Now.Ticks;
            double timeElapsed = (endTime - startTime);
            // A tick is 100 ns, so 25,000 ticks give 2.5 ms.
            return timeElapsed * 0.0001;
        }
    }
}
