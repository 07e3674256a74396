/*
 * Holds the game's shared static state and loads most of its content at startup. LoadContent
 * stores the engine, then reads the store item categories, drone templates, award names and the
 * plain-text credits, how-to-play, sell sheet, info popup, manual, training and origin pages, and
 * finally wires up renderers, audio, screens and progress in Init. Each file loader increments
 * game.currLoadWeight once per file it reads, so that value is a running count of loaded files.
 * LoadSunburn has to run before LoadContent. LoadMapData has to run after it because it reads map
 * names from the store items. Menus read and write the save data and store items directly through
 * these fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.Core;

namespace ObmeDor.CMA
{
	/// <summary>
	/// Lines of one text file, one list entry per line in file order, with the line breaks removed
	/// by ReadLine.
	/// </summary>
	public class InfoTextData
	{
		public List<string> stringList;
	}

	public class SongInfo
	{
		public string title;
	}

    static class GameData
    {
        static public int TrainingPayment = 5000;

        public static Random random = new Random();

        public static GameEngine game;
        public static StoreItemManager storeItemManager;
        public static CMASaveGameContainer saveGameContainer;
		public static DroneTemplateManager droneTemplateMgr;
		public static UnlockManager unlockManager = new UnlockManager();
		public static OrthoRenderer orthoRenderer = new OrthoRenderer();
		public static OverlayRenderer overlayRenderer = new OverlayRenderer();
        public static SunburnRenderer sunburnRenderer;

		public static CMAAudioManager audioManager;
		public static CMAScreens screenManager;
        public static CMAGameSounds gameSounds = new CMAGameSounds();
        public static ProgressManager progressManager = new ProgressManager();

        public static string[] mapData; // text dump of .map txt files

        public static AwardInfoList awardInfoList;
        public static List<string> creditsList;
        public static List<string> howToPlayList;
        public static List<string> sellSheetList;
        public static GDShortcuts shortcuts = new GDShortcuts();
        /// <summary>
        /// Four fixed team labels, indexed from zero.
        /// </summary>
        public static string[] teamNames = { "Alpha", "Bravo", "Chuck", "Delta" };

        /// <summary>
        /// Indexed by the integer value of EInfoText and read only through DisplayInfoData, which
        /// pairs each entry with a shown-once flag in the save data.
        /// </summary>
        private static InfoTextData[] infoTextData;
        public static InfoTextData[] manualTextData;
        public static InfoTextData[] trainingTextData;
        public static InfoTextData[] originTextData;

        /// <summary>
        /// Must be called before LoadContent, because Init calls sunburnRenderer.Init and the field
        /// is null until this runs.
        /// </summary>
        public static void LoadSunburn()
        {
            sunburnRenderer = new SunburnRenderer();
        }

        /// <summary>
        /// The engine is stored first because every loader below increments game.currLoadWeight.
        /// Init runs last because it needs the engine's audio manager and screen system to be in
        /// place.
        /// </summary>
        public static void LoadContent(GameEngine game)
        {
            GameData.game = game;
            InitStoreItemManager();
			InitDroneTemplateManager();
            InitAwardInfoList();
            LoadCreditsText();
            LoadHowToPlayText();
            LoadSellSheetText();
            LoadInfoTextData();
            LoadManualTextData();
            LoadTrainingTextData();
            LoadOriginTextData();
            Init();
        }

        static void Init()
        {
            orthoRenderer.Init(game);
            sunburnRenderer.Init(game);
            // Both casts assume the engine was built with the CMA audio manager and screen system.
            // Any other type throws InvalidCastException here.
            audioManager = (CMAAudioManager)game.audioManager;
            screenManager = (CMAScreens)game.screenSystem;
            gameSounds.HookUpPlaySounds();
            progressManager.Refresh();
        }

        static public void Reset()
        {
        }

        public static void UpdateScoreTracker()
        {
        }

        public static void InitStoreItemManager()
        {
            storeItemManager = new StoreItemManager();
            // Category slots are sized from the EItemCategory count, and each file goes into a
            // fixed index from 0 to 6. These indices must match the EItemCategory values used
            // elsewhere, such as Maps and ProgramMods. The seven loads add 7 to the load count.
            storeItemManager.SetNumCategories((int)EItemCategory.NumCategories);
            storeItemManager.LoadCategory(0, "Content/xmlData/items_handWeapons.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(1, "Content/xmlData/items_turretWeapons.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(2, "Content/xmlData/items_implants.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(3, "Content/xmlData/items_equipment.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(4, "Content/xmlData/items_modes.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(5, "Content/xmlData/items_maps.xml"); game.currLoadWeight++;
            storeItemManager.LoadCategory(6, "Content/xmlData/items_programMods.xml"); game.currLoadWeight++;
        }

		public static void StoreItemManagerSaveTest()
		{
			// Replaces the shared storeItemManager with four hand-built categories, so calling it
			// after LoadContent discards the loaded store data. Only the first category is
			// serialized.
			storeItemManager = new StoreItemManager();
			storeItemManager.category = new StoreCategory[4];

			StoreCategory category1 = new StoreCategory();
			StoreCategory category2 = new StoreCategory();
			StoreCategory category3 = new StoreCategory();
			StoreCategory category4 = new StoreCategory();

			storeItemManager.category[0] = category1;
			storeItemManager.category[1] = category2;
			storeItemManager.category[2] = category3;
			storeItemManager.category[3] = category4;

			category1.name = "Hand Weapons";
			category1.items = new StoreItemWeapon[2];

			category1.items[0] = new StoreItemWeapon();
			category1.items[1] = new StoreItemWeapon();
			category1.items[0].name = "Handgun";
			category1.items[1].name = "Shotgun";

			category3.name = "Cybernetic Implants";
			category3.items = new StoreItem[2];

			category3.items[0] = new StoreItem();
			category3.items[1] = new StoreItem();
			category3.items[0].name = "Left Arm";
			category3.items[1].name = "Right Arm";
			category3.items[0].description = new string[2];
			category3.items[0].description[0] = "left arm text";
			category3.items[0].description[1] = "blh blah blah";

			XmlSerializer writer = new XmlSerializer(typeof(StoreCategory));

			StoreCategory outputData = storeItemManager.category[0];
			// With the flag false, the XML goes to debug output line by line instead of to
			// storeItems.xml.
			bool bWriteToDisk = false;

			if (bWriteToDisk)
			{
				string txt = "storeItems.xml";
				FileStream outputFileStream = File.Open(txt, FileMode.Create);
				writer.Serialize(outputFileStream, outputData);
				outputFileStream.Close();
			}
			else
			{
				MemoryStream stream = new MemoryStream();
				writer.Serialize(stream, outputData);
				// The serializer leaves the position at the end of the stream, so it is rewound
				// before reading the output back.
				stream.Seek(0, SeekOrigin.Begin);
				using (StreamReader sr = new StreamReader(stream))
				{
					DebugPrintStream(sr);
				}
			}
		}

		public static void DebugDumpObject(object dumpObject)
		{
			// Uses the object's runtime type, so derived-class fields are included in the dump.
			XmlSerializer writer = new XmlSerializer(dumpObject.GetType());
			MemoryStream stream = new MemoryStream();
			writer.Serialize(stream, dumpObject);
			stream.Seek(0, SeekOrigin.Begin);
			using (StreamReader sr = new StreamReader(stream))
			{
				DebugPrintStream(sr);
			}
		}

		public static void DebugPrintStream(StreamReader reader)
		{
			while (!reader.EndOfStream)
			{
				// Trimming removes the XML indentation from each printed line.
				string input = reader.ReadLine().Trim();
				Debug.WriteLine(input);
			}
		}

		public static void InitDroneTemplateManager()
		{
			string path = "Content/xmlData/droneTemplates.xml";
			FileStream droneTemplateFileStream = File.Open(path, FileMode.Open, FileAccess.Read);
			XmlSerializer reader = new XmlSerializer(typeof(DroneTemplateManager));
			// The whole manager, with its drone templates, comes from one XML document, and the
			// result replaces any earlier manager.
			droneTemplateMgr = (DroneTemplateManager)reader.Deserialize(droneTemplateFileStream);
			droneTemplateFileStream.Close();
            game.currLoadWeight++;
		}

		public static void InitAwardInfoList()
		{
			string path = "Content/xmlData/awardNames.xml";
			FileStream awardInfoStream = File.Open(path, FileMode.Open, FileAccess.Read);
			XmlSerializer reader = new XmlSerializer(typeof(AwardInfoList));
			awardInfoList = (AwardInfoList)reader.Deserialize(awardInfoStream);
			awardInfoStream.Close();
            game.currLoadWeight++;
		}

        public static void LoadMapData(GameEngine game)
        {
            // The map count is the length of the Maps store category, and mapData index i holds
            // the raw text for store item i.
            int maxMaps = storeItemManager.category[(int)EItemCategory.Maps].items.GetLength(0);
            mapData = new string[maxMaps];
            for (int i = 0; i < maxMaps; i++)
            {
                // create asset name
                string assetString = "Content/TileMap/LevelMaps/" + storeItemManager.category[(int)EItemCategory.Maps].items[i].name + ".map";
                using (StreamReader reader = new StreamReader(assetString))
                {
                    mapData[i] = reader.ReadToEnd();
                }
                game.currLoadWeight++;
            }
        }

        public static void LoadCreditsText()
        {
            creditsList = new List<string>();
            string path = "Content/credits.txt";
            using (StreamReader reader = new StreamReader(path))
            {
                while (!reader.EndOfStream)
                {
                    creditsList.Add(reader.ReadLine());
                }
            }
            game.currLoadWeight++;
        }

        public static void LoadHowToPlayText()
        {
            howToPlayList = new List<string>();
            string path = "Content/howtoplay.txt";
            using (StreamReader reader = new StreamReader(path))
            {
                while (!reader.EndOfStream)
                {
                    howToPlayList.Add(reader.ReadLine());
                }
            }
            game.currLoadWeight++;
        }

        public static void LoadSellSheetText()
        {
            sellSheetList = new List<string>();
            string path = "Content/sellsheet.txt";
            using (StreamReader reader = new StreamReader(path))
            {
                while (!reader.EndOfStream)
                {
                    sellSheetList.Add(reader.ReadLine());
                }
            }
            game.currLoadWeight++;
        }

        public static void LoadInfoTextData()
        {
            // One file is loaded per EInfoText value below NumTexts, so the enum order fixes each
            // text's slot.
            int maxTexts = (int)EInfoText.NumTexts;
            infoTextData = new InfoTextData[maxTexts];
            for (int i = 0; i < maxTexts; i++)
            {
                infoTextData[i] = new InfoTextData();
                infoTextData[i].stringList = new List<string>();
                EInfoText textID = (EInfoText)i;
                // The file name is the enum member's name, so renaming a member also requires
                // renaming its file.
                string path = "Content/txtInfoPopup/" + textID.ToString() + ".txt";
                using (StreamReader reader = new StreamReader(path))
                {
                    while (!reader.EndOfStream)
                    {
                        infoTextData[i].stringList.Add(reader.ReadLine());
                    }
                }
                game.currLoadWeight++;
            }
        }

        /// <summary>
        /// Returns false without showing anything until training is complete, and also when this
        /// text was already shown. Otherwise it hands the text to the information popup, shows it,
        /// sets the save-data flag so it never repeats, and returns true.
        /// </summary>
        public static bool DisplayInfoData(EInfoText infoText)
        {
            int id = (int)infoText;
            if (saveGameContainer.saveGameData.bTrainingCompleted == false)
                return false;
            if (saveGameContainer.saveGameData.infoPopupFlags.bDisplayed[id] == false)
            {
                InformationPopup informationPopup = (InformationPopup)game.screenSystem.GetScreen(CMAScreens.InformationPopupMenu);
                informationPopup.SetStringList(infoTextData[id].stringList);
                game.screenSystem.ShowPopup(CMAScreens.InformationPopupMenu);
                saveGameContainer.saveGameData.infoPopupFlags.bDisplayed[id] = true;
                return true;
            }
            return false; // already has been displayed
        }

        public static void LoadManualTextData()
        {
            // Fixed page counts: ten manual pages named page1 to page10 here, seven training pages
            // and 24 origin pages below. Together with the store, drone, award, credits,
            // how-to-play and sell sheet files, LoadContent increments the load count by 53 plus
            // NumTexts.
            int maxTextPages = 10;
            manualTextData = new InfoTextData[maxTextPages];
            for (int i = 0; i < maxTextPages; i++)
            {
                manualTextData[i] = new InfoTextData();
                manualTextData[i].stringList = new List<string>();
                string path = "Content/txtManual/page" + (i + 1) + ".txt";
                using (StreamReader reader = new StreamReader(path))
                {
                    while (!reader.EndOfStream)
                    {
                        manualTextData[i].stringList.Add(reader.ReadLine());
                    }
                }
                game.currLoadWeight++;
            }
        }

        public static void LoadTrainingTextData()
        {
            int maxTextPages = 7;
            trainingTextData = new InfoTextData[maxTextPages];
            for (int i = 0; i < maxTextPages; i++)
            {
                trainingTextData[i] = new InfoTextData();
                trainingTextData[i].stringList = new List<string>();
                string path = "Content/txtTraining/training" + (i + 1) + ".txt";
                using (StreamReader reader = new StreamReader(path))
                {
                    while (!reader.EndOfStream)
                    {
                        trainingTextData[i].stringList.Add(reader.ReadLine());
                    }
                }
                game.currLoadWeight++;
            }
        }

        public static void LoadOriginTextData()
        {
            int maxTextPages = 24;
            originTextData = new InfoTextData[maxTextPages];
            for (int i = 0; i < maxTextPages; i++)
            {
                originTextData[i] = new InfoTextData();
                originTextData[i].stringList = new List<string>();
                string path = "Content/txtOrigin/page" + (i + 1) + ".txt";
                using (StreamReader reader = new StreamReader(path))
                {
                    while (!reader.EndOfStream)
                    {
                        originTextData[i].stringList.Add(reader.ReadLine());
                    }
                }
                game.currLoadWeight++;
            }
        }

        public static void SetGamerPresenceDifficulty()
        {
            // Easy, Medium and Hard map to their own presence modes. Any other difficulty value
            // falls to DifficultyExtreme.
            if (saveGameContainer.saveGameData.arenaGameConfig.difficulty == EDifficultyLevels.Easy)
                game.SetGamerPresenceMode(GamerPresenceMode.DifficultyEasy);
            else if (saveGameContainer.saveGameData.arenaGameConfig.difficulty == EDifficultyLevels.Medium)
                game.SetGamerPresenceMode(GamerPresenceMode.DifficultyMedium);
            else if (saveGameContainer.saveGameData.arenaGameConfig.difficulty == EDifficultyLevels.Hard)
                game.SetGamerPresenceMode(GamerPresenceMode.DifficultyHard);
            else // Insane
                game.SetGamerPresenceMode(GamerPresenceMode.DifficultyExtreme);
        }
    } // class GameData
} // namespace
