/*
 * Tracks medal counts per difficulty tier and runs unlock passes; UpdateUnlocks adds up the
 * unlocks reported by the level pass and says whether there were any, while the manager also holds
 * delegates that turn an integer config value into a string.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.CMA
{
    public class DifficultyMedal
    {
        public int bronze;
        public int silver;
        public int gold;

        public DifficultyMedal()
        {
            bronze = 0;
            silver = 0;
            gold = 0;
        }
        /// <summary>
        /// Adds all three tiers together, so one bronze, two silver and zero gold give 3.
        /// </summary>
        public int TotalMedals()
        {
            int medals = bronze;
            medals += silver;
            medals += gold;

            return medals;
        }
    }

    public class UnlockManager
    {
        public GameConfigValueString[] gameConfigValueString;

        public UnlockManager()
        {
        }
        public bool UpdateUnlocks()
        {
            int unlocks = 0;
            unlocks += UpdateUnlocksLevels();

            if (unlocks > 0)
            {
                return true;
            }

            return false;
        }
        int UpdateUnlocksLevels()
        {
            int unlocks = 0;

            return unlocks;
        }
        int UpdateUnlocksStore()
        {
            return 0;
        }
        public delegate string GameConfigValueString(int value);
    }
}
