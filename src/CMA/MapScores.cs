/*
 * Serializable holder for one set of scores: game statistics plus separate score and time lists.
 * The constructor creates all three, so a fresh instance starts with every member allocated.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    [Serializable]
    public class MapScores
    {
        #region | Variables |

        public GameStatistics gameStats;
        public ScoreList playerScoreList;
        public ScoreList playerTimeList;

        #endregion

        #region | Variables |

        public MapScores()
        {
            gameStats = new GameStatistics();
            playerScoreList = new ScoreList();
            playerTimeList = new ScoreList();
        }

        #endregion
    }
}
