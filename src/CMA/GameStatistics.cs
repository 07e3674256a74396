/*
 * Serializable running totals across games. UpdateStats adds each game's lifetime to timePlayed
 * and keeps the largest lifetime, chain and wave seen. With longestLifetime at 30, a call with 20
 * adds 20 to timePlayed and leaves 30 as the record.
 */
using System;

namespace ObmeDor.CMA {
    [Serializable]
    public class GameStatistics {
        public float timePlayed;
        public float longestLifetime;
        public int biggestChain;
        public int maxWave;

        public GameStatistics() {

        }
        public void UpdateStats(float newLongestLifetime, int newBiggestChain, int newMaxWave) {
            timePlayed += newLongestLifetime;

            if (newLongestLifetime > longestLifetime) {
                longestLifetime = newLongestLifetime;
            }

            if (newBiggestChain > biggestChain) {
                biggestChain = newBiggestChain;
            }

            if (newMaxWave > maxWave) {
                maxWave = newMaxWave;
            }
        }
    }
}
