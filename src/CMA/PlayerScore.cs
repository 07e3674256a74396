using System;

namespace ObmeDor.CMA
{
    /// <summary>
    /// Info used by NewHighScoreScreen to store player names and their score data.
    /// </summary>
    [Serializable()]
    public class PlayerScore
    {
        /// <summary>
        /// Public fields and a parameterless constructor let the serializer save and load records.
        /// </summary>
        public string name;
        public int score;
        public float time;

        /// <summary>
        /// Not set in the constructor, so it starts false.
        /// </summary>
        public bool bNew;

        public PlayerScore()
        {
            this.name = "";
            this.score = 0;
            this.time = 0;
        }
    }
}
