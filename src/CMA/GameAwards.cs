/*
 * Keeps one unlocked/new flag pair per award and re-evaluates the pairs against the save data and
 * the players on the arena game screen. Each private check scans one group of conditions and
 * returns how many awards it newly gave. The public entry points add these counts up and, when the
 * total is above zero, show one banner and refresh the progress manager. Indices 0 to 6 are the
 * inventory rows, 7 is all rows, 8 to 11 are the wave and endless survival awards, 12 to 14 are
 * score, and 15 to 17 are secret awards. Collection awards are cleared again when their condition
 * stops holding, while the other checks only ever give.
 */
using System;

using Microsoft.Xna.Framework.GamerServices;

using ObmeDor.CMA.GameObjects;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    [Serializable]
    public class AwardInfoList
    {
        public AwardInfo[] awards;
    }

    /// <summary>
    /// GiveAward sets both flags, and ClearAward and the constructor reset both.
    /// </summary>
    [Serializable]
    public class GameAward
    {
        public bool bAwarded;
        public bool bNew;

        public GameAward()
        {
            ClearAward();
        }

        public void GiveAward()
        {
            bAwarded = true;
            bNew = true;
        }

        public void ClearAward()
        {
            bAwarded = false;
            bNew = false;
        }
    }

    [Serializable]
    public class GameAwardList
    {
        /// <summary>
        /// The presence mode switched to whenever the secret checks give at least one award.
        /// </summary>
        private const GamerPresenceMode awardPresenceMode = (GamerPresenceMode)58;

        public GameAward[] awards;

        /// <summary>
        /// The checks index up to 17, so EAwards.totalAwards has to be at least 18, or they throw
        /// IndexOutOfRangeException.
        /// </summary>
        public GameAwardList()
        {
            // One slot per award in EAwards.
            int count = (int)EAwards.totalAwards;

            awards = new GameAward[count];

            for (int i = 0; i < count; i++)
            {
                awards[i] = new GameAward();
            }
        }

        /// <summary>
        /// Runs the groups in the order collection, survivor, score, secret, and announces the
        /// combined count once, so three awards in one pass show a single banner.
        /// </summary>
        public void CheckAllAwards()
        {
            int newAwards = 0;

            newAwards += CheckCollectionAwardsPrivate();
            newAwards += CheckSurvivorAwardsPrivate();
            newAwards += CheckScoreAwardsPrivate();
            newAwards += CheckSecretAwardsPrivate();

            if (newAwards > 0)
            {
                AnnounceNewAward(newAwards);
            }
        }

        public void CheckSurvivorAwards()
        {
            int newAwards = 0;
            newAwards += CheckSurvivorAwardsPrivate();

            if (newAwards > 0)
            {
                AnnounceNewAward(newAwards);
            }
        }

        public void CheckSecretAwards()
        {
            int newAwards = 0;
            newAwards += CheckSecretAwardsPrivate();

            if (newAwards > 0)
            {
                AnnounceNewAward(newAwards);
            }
        }

        /// <summary>
        /// One award shows the singular text and more show the count, so 3 gives "3 New Awards
        /// Unlocked!". Every caller checks for a positive count first, so zero never arrives here.
        /// </summary>
        private void AnnounceNewAward(int count)
        {
            if (count == 1)
            {
                GameData.game.screenSystem.SetAwardText("New Award Unlocked!");
            }
            else
            {
                GameData.game.screenSystem.SetAwardText(count + " New Awards Unlocked!");
            }
            GameData.progressManager.Refresh();
        }

        /// <summary>
        /// A row is complete when every column's quantity equals that row's max. For a row of 5
        /// stages with 4 at max, countedStages is 4, not 5, so the row's award is cleared. A row
        /// with no columns counts as complete, since 0 equals 0. Award 7 needs all seven rows
        /// complete and is cleared as soon as one row is not.
        /// </summary>
        private int CheckCollectionAwardsPrivate()
        {
            GlobalInventory gi = GameData.saveGameContainer.saveGameData.globalInventory;
            int totalCollected = 0;
            int newAwards = 0;

            for (int row = 0; row < 7; row++)
            {
                int countedStages = 0;
                int max = gi.inventory[row].max;
                int len = gi.inventory[row].quantity.GetLength(0);
                for (int col = 0; col < len; col++)
                {
                    if (gi.inventory[row].quantity[col] == max)
                    {
                        countedStages++;
                    }
                }

                if (countedStages == len)
                {
                    totalCollected++;
                    // Counted as new only on the pass that first gives it; a row that was already
                    // complete adds nothing.
                    if (!awards[row].bAwarded) { awards[row].GiveAward(); newAwards++; }
                }
                else
                {
                    awards[row].ClearAward();
                }
            }

            if (totalCollected == 7)
            {
                if (!awards[7].bAwarded) { awards[7].GiveAward(); newAwards++; }
            }
            else
            {
                awards[7].ClearAward();
            }

            return newAwards;
        }

        private int CheckSurvivorAwardsPrivate()
        {
            int newAwards = 0;
            // The cast throws InvalidCastException if the screen returned is not an
            // ArenaGameScreen.
            ArenaGameScreen gameScreen = (ArenaGameScreen)GameData.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);

            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Wave)
            {
                // Reach wave 20 with every player.
                // Reach wave 40 with any player.
                int reached20 = 0;
                int reached40 = 0;
                // A wave of 40 or more counts toward both totals. Slots whose bPlayed is false
                // count toward neither, so award 9 needs every one of the Gameplay.MaxPlayers
                // slots to have played and reached wave 20, while award 8 needs just one slot at
                // wave 40.
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    PlayerMouse mouse = gameScreen.players[i];
                    if (mouse.bPlayed)
                    {
                        if (mouse.maxWave >= 40)
                        {
                            reached20++;
                            reached40++;
                        }
                        else if (mouse.maxWave >= 20)
                        {
                            reached20++;
                        }
                    }
                }

                if (!awards[8].bAwarded && reached40 > 0) { awards[8].GiveAward(); newAwards++; }
                if (!awards[9].bAwarded && reached20 == Gameplay.MaxPlayers) { awards[9].GiveAward(); newAwards++; }
            }

            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.mode == EGameMode.Endless)
            {
                // Survive 10 minutes with every player.
                // Survive 20 minutes with any player.
                int survived10 = 0;
                int survived20 = 0;
                // Same scheme as the wave check: award 10 needs one played slot at 1200 seconds or
                // more, and award 11 needs every slot played with at least 600.
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    PlayerMouse mouse = gameScreen.players[i];
                    if (mouse.bPlayed)
                    {
                        // lifeTime is in seconds: 1200 is 20 minutes and 600 is 10 minutes.
                        if (mouse.lifeTime >= 60.0f * 20.0f)
                        {
                            survived10++;
                            survived20++;
                        }
                        else if (mouse.lifeTime >= 60.0f * 10.0f)
                        {
                            survived10++;
                        }
                    }
                }

                if (!awards[10].bAwarded && survived20 > 0) { awards[10].GiveAward(); newAwards++; }
                if (!awards[11].bAwarded && survived10 == Gameplay.MaxPlayers) { awards[11].GiveAward(); newAwards++; }
            }

            return newAwards;
        }

        /// <summary>
        /// The three thresholds are tested independently, so a first check with totalScore already
        /// at 1,000,000 gives awards 12, 13 and 14 together and returns 3.
        /// </summary>
        private int CheckScoreAwardsPrivate()
        {
            int newAwards = 0;

            // Reach a cumulative score of 250,000, 500,000 and 1,000,000.
            if (!awards[12].bAwarded && GameData.saveGameContainer.saveGameData.totalScore >= 250000) { awards[12].GiveAward(); newAwards++; }
            if (!awards[13].bAwarded && GameData.saveGameContainer.saveGameData.totalScore >= 500000) { awards[13].GiveAward(); newAwards++; }
            if (!awards[14].bAwarded && GameData.saveGameContainer.saveGameData.totalScore >= 1000000) { awards[14].GiveAward(); newAwards++; }

            return newAwards;
        }

        private int CheckSecretAwardsPrivate()
        {
            int newAwards = 0;

            // Complete the tutorial.
            if (!awards[15].bAwarded && GameData.saveGameContainer.saveGameData.bTrainingCompleted)
            {
                awards[15].GiveAward(); newAwards++;
            }

            // Hold down 32 buttons at once across all gamepads.
            if (!awards[16].bAwarded && TransitionScreen.globalSharedScreen != null)
            {
                // The cast throws if the shared screen is a different SharedScreen type.
                // maxSecretCount is the highest number of buttons GUIBox.Update has seen held at
                // once.
                CMAMenuBox box = (CMAMenuBox)TransitionScreen.globalSharedScreen;
                if (box.guiBox.maxSecretCount >= 32)
                {
                    awards[16].GiveAward(); newAwards++;
                }
            }

            // Outside versus, have three armed players and one player without weapons.
            if (!awards[17].bAwarded &&
                GameData.saveGameContainer.saveGameData.arenaGameConfig.mode != EGameMode.Versus)
            {
                // A played slot with no weapon template in either of its two weapon slots counts
                // as unarmed. The award needs exactly one unarmed and three armed played slots, so
                // any further played slot blocks it.
                ArenaGameScreen gameScreen = (ArenaGameScreen)GameData.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
                int shooterCount = 0;
                int chickenCount = 0;
                for (int i = 0; i < Gameplay.MaxPlayers; i++)
                {
                    PlayerMouse mouse = gameScreen.players[i];
                    if (mouse.bPlayed)
                    {
                        if (mouse.weapons[0].weapon.template == null &&
                            mouse.weapons[1].weapon.template == null)
                        {
                            chickenCount++;
                        }
                        else
                        {
                            shooterCount++;
                        }
                    }
                }

                if (chickenCount == 1 && shooterCount == 3)
                {
                    awards[17].GiveAward(); newAwards++;
                }
            }

            // Presence changes only when this group gave something, and both CheckAllAwards and
            // CheckSecretAwards reach this point.
            if (newAwards > 0)
            {
                GameData.game.SetGamerPresenceMode(awardPresenceMode);
            }
            return newAwards;
        }
    }
}
