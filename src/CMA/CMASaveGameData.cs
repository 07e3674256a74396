/*
 * Defines the serializable save-game state: inventories, weapon stances, per-player equipment and
 * score cards, info popup flags, arena settings, awards, scores, totals, and audio and HUD
 * settings. CMASaveGameData builds a complete default record in its constructor, creating every
 * nested object. AddToScore adds earnings to both the score and the spendable credits, caps each,
 * and then re-checks awards and progress.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Core;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    [Serializable]
    public class Inventory
    {
        public int[] quantity;
        public int max;

        /// <summary>
        /// The parameterless form leaves quantity null and max at 0, while the sized form allocates
        /// one count per item, all zero.
        /// </summary>
        public Inventory()
        {
            max = 0;
        }
        public Inventory(int numItems, int maxQuantity)
        {
            quantity = new int[numItems];
            max = maxQuantity;
        }
    }

    [Serializable]
    public class GlobalInventory
    {
        public Inventory[] inventory;
        public GlobalInventory()
        {
            // One entry per EInvTypes category; each entry's sizes set how many items a category
            // has and the max held of each.
            inventory = new Inventory[(int)EInvTypes.NumTypes];

            // Each line creates one category as item count, then max quantity; for example,
            // category 0 has five items, with up to two of each.
            inventory[0] = new Inventory(5, 2);
            inventory[1] = new Inventory(3, 2);
            inventory[2] = new Inventory(5, 1);
            inventory[3] = new Inventory(4, 1);
            inventory[4] = new Inventory(3, 1);
            inventory[5] = new Inventory(5, 1);
            inventory[6] = new Inventory(3, 1);
            
            AddDefaults();
        }

        /// <summary>
        /// Starting stock is one of item 0 in categories 0, 4, 5 and 6, plus item 2 of category 0;
        /// each index must lie within the sizes set in the constructor.
        /// </summary>
        public void AddDefaults()
        {
            inventory[0].quantity[0] = 1;
            inventory[0].quantity[2] = 1;
            inventory[4].quantity[0] = 1;
            inventory[5].quantity[0] = 1;
            inventory[6].quantity[0] = 1;
        }
    }

    [Serializable]
    public class WeaponStance
    {
        public int[] weapon;
        
        public WeaponStance()
        {
            weapon = new int[2];

            weapon[0] = -1; // no weapon - -1 makes a difference between weapon not in inventory and starting weapon
            weapon[1] = -1; // no weapon
        }
    }

    [Serializable]
    public class PlayerEquip
    {
        public int stance;
        public int furColorIndex;
        public WeaponStance[] weaponStance;
        public int[] implants;
        public int[] equipment;
        
        public PlayerEquip()
        {
            stance = 0;
            furColorIndex = 0;
            weaponStance = new WeaponStance[2]; // Weapon Stances: normal, stealth
            weaponStance[0] = new WeaponStance();
            weaponStance[1] = new WeaponStance();
            // Only the normal stance starts armed, with weapon numbers 2 and 0; the stealth stance
            // keeps -1 in both slots.
            weaponStance[0].weapon[0] = 2;
            weaponStance[0].weapon[1] = 0;

            implants = new int[(int)EImplants.NumImplants];
            equipment = new int[(int)EEquipment.NumEquipment];
        }
    }

    [Serializable]
    public class PlayerScoreCard
    {
        public string name;        
        public int team;
        public PlayerEquip playerEquip;
        public bool bVibration;
        
        public PlayerScoreCard()
        {
            team = 0;
            name = "";
            playerEquip = new PlayerEquip();
            bVibration = true;
		}
    }

    [Serializable]
    public class InfoPopupFlags
    {
        public bool[] bDisplayed;

        public InfoPopupFlags()
        {
            bDisplayed = new bool[(int)EInfoText.NumTexts];
        }
    }

    [Serializable]
    public class CMASaveGameData
    {
        /// <summary>
        /// Upper bound applied separately to totalScore and totalCredits in AddToScore.
        /// </summary>
        public static int ScoreLimit = 50000000;
        public InfoPopupFlags infoPopupFlags;
        public ArenaGameConfig arenaGameConfig;


        public GlobalInventory globalInventory;
        public int totalScore;
        public int totalCredits;

        public bool bTrainingCompleted;

        public GameAwardList gameAwardList;
        public GameScores gameScores;
        public PlayerScoreCard[] scoreCard;
        public int musicVolume;
        public int soundVolume;
        public int menuVolume;
        public int menuSong;
        public int HUDZoomAmount;

        public CMASaveGameData()
        {
            gameScores = new GameScores();
            infoPopupFlags = new InfoPopupFlags();
            arenaGameConfig = new ArenaGameConfig();
            globalInventory = new GlobalInventory();
            gameAwardList = new GameAwardList();
            scoreCard = new PlayerScoreCard[Gameplay.MaxPlayers];
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                scoreCard[i] = new PlayerScoreCard();
                // Default names are one-based, so slot 0 is Player 1.
                scoreCard[i].name = "Player " + (i+1);
            }

            // Volume steps out of 10, scaled by UpdateAudioLevels so that 4 gives 0.4; a menuSong
            // of -1 matches the menu song index used by PlaySong.
            musicVolume = 4;
            soundVolume = 4;
            menuVolume = 4;
            HUDZoomAmount = 80;
            menuSong = -1;

            totalCredits = 0;
			totalScore = 0;
            bTrainingCompleted = false;
            if (bTrainingCompleted)
                AddToScore(GameData.TrainingPayment);
        }
        /// <summary>
        /// Both totals grow by the same amount and are capped separately; for example, a score of
        /// 49,998,000 plus 5,000 becomes 50,003,000 and is cut to 50,000,000. Awards and progress
        /// are refreshed on every call.
        /// </summary>
        public void AddToScore(int amount)
        {
            totalScore += amount;
            totalCredits += amount;

            if (totalScore > ScoreLimit)
                totalScore = ScoreLimit;

            if (totalCredits > ScoreLimit)
                totalCredits = ScoreLimit;

            GameData.game.CheckAwards();
            GameData.progressManager.Refresh();
        }
        /// <summary>
        /// Clears both totals without the award and progress refresh that AddToScore does.
        /// </summary>
        public void ResetScore()
        {
            totalScore = 0;
            totalCredits = 0;
        }
    }
}
