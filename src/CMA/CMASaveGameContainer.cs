using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Sunburn;
using ObmeDor.Engine;

using System.Xml.Serialization;


namespace ObmeDor.CMA
{
    /// <summary>
    /// Class stores data that is saved and loaded from storage.
    /// </summary>
    public class CMASaveGameContainer : SaveGameContainer
    {

        public CMASaveGameData saveGameData;

        public CMASaveGameContainer():base()
        {
            GameData.saveGameContainer = this;
        }

        private void PostLoadUpdate()
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)SaveGameContainer.game.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            //Check for 1.1 update with new settings stored in save game
            if(saveGameData.arenaGameConfig.modifiers.GetLength(0)==2)
            {
                // A save with two modifiers predates the third modifier, so both arrays grow to
                // three and Array.Resize keeps the first two values.
                Array.Resize<bool>(ref saveGameData.arenaGameConfig.modifiers, 3);
                // The new quantity slot starts at zero and the new modifier starts at false.
                Array.Resize<int>(ref GameData.saveGameContainer.saveGameData.globalInventory.inventory[6].quantity, 3);
            }
            //Set players to score card stored
            for (int i = 0; i < Gameplay.MaxPlayers; i++)
            {
                // Four entries are read from scoreCard, so a loaded save with fewer than four
                // score cards throws here.
                arenaGameScreen.players[i].scoreCard = this.saveGameData.scoreCard[i];
                arenaGameScreen.players[i].UpdateUpgradeBonuses(this.saveGameData.scoreCard[i]);
                arenaGameScreen.players[i].vibration.UseVibration = this.saveGameData.scoreCard[i].bVibration;
            }

            //Stored setting so run load level scheme to load
            //correct audio files.
            GameData.audioManager.UpdateAudioLevels();

            //Load all melee and weapon sets
            GameData.storeItemManager.LoadCategoryWeaponSounds(0);
            // Both weapon categories are loaded after UpdateAudioLevels so their sounds use the
            // restored audio settings.
            GameData.storeItemManager.LoadCategoryWeaponSounds(1);

            //Load up progress manager with unlocks in save game
            GameData.progressManager.Refresh();

            //Load Award Data
            AwardsScreen screen = (AwardsScreen)SaveGameContainer.game.screenSystem.GetScreen(CMAScreens.AwardsScreen);
            screen.LoadAwardData();
            // The award check is bound to the award list of this save, so it is bound again every
            // time a save is loaded or created.
            SaveGameContainer.game.SetAwardFunction((GameEngine.CheckAwardDelegate)saveGameData.gameAwardList.CheckAllAwards);
            
            //Load any existing names from managed saved games into player profile scores
            foreach (SignedInGamer user in Gamer.SignedInGamers)
            {
                if (user != null)
                {
                    //Set the name to the user name stored here by the engine
                    this.saveGameData.scoreCard[(int)user.PlayerIndex].name = user.Gamertag;
                }
            }
            //Reload huds
            GameData.overlayRenderer.UpdateHUDPositions();
        }

        /// <summary>
        /// Before any save is loaded there are no score cards to name, and the signed-in gamers are
        /// named later by PostLoadUpdate.
        /// </summary>
        public override void SignedInEvent(object sender, SignedInEventArgs e)
        {
            if (saveGameData != null)
            {
                //Set the name to the user name stored here by the engine
                this.saveGameData.scoreCard[(int)e.Gamer.PlayerIndex].name = e.Gamer.Gamertag;
            }
        }

        public override void SaveGame(StorageDevice device)
        {
            // Create a new XML file to replace the one that was there.
            if (this.saveGameData == null)
            {
                // Saving before any load writes fresh default data, after running the same
                // post-load setup.
                this.CreateNewSaveGame();
            }
            CMASaveGameData data = saveGameData;
            StorageContainer container =
                device.OpenContainer("ObmeDor Arena");
            // LoadGame reads from this same container name and file name, so changing either one
            // here breaks loading.
            string filename = Path.Combine(container.Path, "savegame.sav");

            // Write the file; the file and the container are closed even if writing fails.
            FileStream stream = File.Open(filename, FileMode.Create);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CMASaveGameData));
                serializer.Serialize(stream, data);
            }
            finally
            {
                stream.Close();
                container.Dispose();
            }
        }

        /// <summary>
        /// A new save is created only when none is held, but PostLoadUpdate always runs so players,
        /// audio, unlocks and awards match the data.
        /// </summary>
        public override void CreateNewSaveGame()
        {
            if (this.saveGameData == null)
            {
                this.saveGameData = new CMASaveGameData();
            }
            this.PostLoadUpdate();
        }

        public override void LoadGame(StorageDevice device)
        {
            // With no connected device the game runs on new data and saving needs a device later.
            if ((device == null) || (device.IsConnected == false))
            {
                this.CreateNewSaveGame();
                return;
            }

            // Open up the same container as we saved to.
            StorageContainer container =
                device.OpenContainer("ObmeDor Arena");

            // Check for this file.
            string filename = Path.Combine(container.Path, "savegame.sav");
            if (!File.Exists(filename))
            {
                // If not found, return a new object.
                this.CreateNewSaveGame();
                // The container is disposed on this path too so it is not left open.
                container.Dispose();
                return;
            }

            // Read the data from the file.
            FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
            CMASaveGameData loadedGame;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(CMASaveGameData));
                // Deserialize replaces saveGameData only after it succeeds, so a bad file throws
                // before the data held in memory changes, and the file and container still close.
                loadedGame = (CMASaveGameData)serializer.Deserialize(stream);
            }
            finally
            {
                stream.Close();

                container.Dispose();
            }

            this.saveGameData = loadedGame;
            this.PostLoadUpdate();

        }

        /// <summary>
        /// This is true after any load or create, including a fresh save that never reached
        /// storage.
        /// </summary>
        public override bool HasSaveGameData()
        {
            if (this.saveGameData == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// These are per-stance body part models with their weapon positions and fire offsets, indexed
    /// by EStance.
    /// </summary>
    public class MouseModelSet
    {
        public MouseModelSetStance[] stance;
        public ModelPositions positions;
        public WeaponFireOffsets weaponFire;
        public MouseModelSet()
        {
            stance = new MouseModelSetStance[2];
            stance[(int)EStance.Standing] = new MouseModelSetStance();
            stance[(int)EStance.Prone] = new MouseModelSetStance();
            positions = new ModelPositions();
            weaponFire = new WeaponFireOffsets();


        }

        /// <summary>
        /// Fire offsets must be set after positions, because the left weapon position of each
        /// stance is folded into them.
        /// </summary>
        public void SetFireOffset(WeaponFireOffsets loadedOffset)
        {
            //Take the loaded offsets and add in the centers for the weapon per stance, then assign
            for (int stanceCounter = 0; stanceCounter < 2; stanceCounter++)
            {
                // The loop length comes from the loaded data, so a loaded stance with more offsets
                // than this set holds (5 normal, 3 wall) throws IndexOutOfRangeException.
                for (int i = 0; i < loadedOffset.stance[stanceCounter].offsets.GetLength(0); i++)
                {
                    // Each offset is a Vector3 struct, so this copies the value and the
                    // adjustments below leave the loaded set unchanged.
                    weaponFire.stance[stanceCounter].offsets[i] = loadedOffset.stance[stanceCounter].offsets[i];
                    weaponFire.stance[stanceCounter].offsets[i].X += positions.modelStance[stanceCounter].leftWeapon.X;
                    // Loaded Y/Z swap axes when the left weapon position is added, so a loaded
                    // offset (1,2,3) with leftWeapon (10,20,30) becomes (11,-28,-17).
                    weaponFire.stance[stanceCounter].offsets[i].Y -= positions.modelStance[stanceCounter].leftWeapon.Z;
                    weaponFire.stance[stanceCounter].offsets[i].Z -= positions.modelStance[stanceCounter].leftWeapon.Y;
                }
            }
        }
    }

    [Serializable]
    public class Vector3Offsets
    {
        public Microsoft.Xna.Framework.Vector3[] offsets;
        public Vector3Offsets()
        {
        }
        /// <summary>
        /// The parameterless constructor leaves offsets null for XmlSerializer to fill.
        /// </summary>
        public Vector3Offsets(int size)
        {
            offsets = new Microsoft.Xna.Framework.Vector3[size];
        }
    }

    [Serializable]
    public class WeaponFireOffsets
    {
        public Vector3Offsets[] stance;
        public WeaponFireOffsets()
        {
            stance = new Vector3Offsets[2];
            // Normal stance holds five fire offsets and wall stance holds three.
            stance[(int)EStance.Standing] = new Vector3Offsets(5);
            stance[(int)EStance.Prone] = new Vector3Offsets(3);
        }
    }

    [Serializable]
    public class WeaponModelSet
    {
        public WeaponModelSetStance[] stance;
        public WeaponModelSet()
        {
            //Set to the maxium number of weapon locations and stances
            stance = new WeaponModelSetStance[2];
            // Normal stance holds five weapon models and wall stance holds four.
            stance[(int)EStance.Standing] = new WeaponModelSetStance(5);
            stance[(int)EStance.Prone] = new WeaponModelSetStance(4);
        }
    }
    [Serializable]
    public class WeaponModelSetStance
    {
        public Microsoft.Xna.Framework.Graphics.Model[] models;
        public WeaponModelSetStance(){}
        public WeaponModelSetStance(int size)
        {
            models = new Microsoft.Xna.Framework.Graphics.Model[size];
        }
    }

    public class MouseSkinGlowStance
    {
        //Skinned mouse body and tail effects
        public SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect bodyTailEffect;

        //Skinned mouse arm and leg effects
        public SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect armEffect;
        public SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect legEffect;

        public MouseSkinGlowStance()
        {
        }
    }

    /// <summary>
    /// Store and Save game class does not save to XML
    /// so that models are not saved.
    /// </summary>
    public class MouseSkinGlowSet
    {
        public MouseSkinGlowStance[] stance;
        public MouseSkinGlowSet()
        {
            // Each stance gets its own set of effects so the stances can glow independently.
            stance = new MouseSkinGlowStance[2];
            for (int i = 0; i < 2; i++)
            {
                stance[i] = new MouseSkinGlowStance();
            }
        }

    }
    public class MouseModelSetStance
    {
        public Microsoft.Xna.Framework.Graphics.Model body;
        public Microsoft.Xna.Framework.Graphics.Model[] leftArm;
        public Microsoft.Xna.Framework.Graphics.Model[] rightArm;
        public Microsoft.Xna.Framework.Graphics.Model[] leftLeg;
        public Microsoft.Xna.Framework.Graphics.Model[] rightLeg;
        public Microsoft.Xna.Framework.Graphics.Model[] tail;
        public MouseModelSetStance()
        {
            // Each limb and the tail hold two models for each stance.
            leftArm = new Microsoft.Xna.Framework.Graphics.Model[2];
            rightArm = new Microsoft.Xna.Framework.Graphics.Model[2];
            leftLeg = new Microsoft.Xna.Framework.Graphics.Model[2];
            rightLeg = new Microsoft.Xna.Framework.Graphics.Model[2];
            tail = new Microsoft.Xna.Framework.Graphics.Model[2];
        }
    }
    [Serializable]
    public class ModelOffsets
    {
        public Microsoft.Xna.Framework.Vector3 leftWeapon;
        public Microsoft.Xna.Framework.Vector3 rightWeapon;
        public Microsoft.Xna.Framework.Vector3 leftArm;
        public Microsoft.Xna.Framework.Vector3 rightArm;
        public Microsoft.Xna.Framework.Vector3 leftLeg;
        public Microsoft.Xna.Framework.Vector3 rightLeg;
        public Microsoft.Xna.Framework.Vector3 turret;

        //Ctor
        public ModelOffsets()
        {
        }
    }
    [Serializable]
    public class ModelPositions
    {
        public ModelOffsets[] modelStance;

        public ModelPositions()
        {
            modelStance = new ModelOffsets[2];
            modelStance[(int)EStance.Standing] = new ModelOffsets();
            modelStance[(int)EStance.Prone] = new ModelOffsets();
        }
    }

    /// <summary>
    /// ObjectCenters has no parameterless constructor, so XmlSerializer cannot create it.
    /// </summary>
    [Serializable]
    public class ObjectCenters
    {
        public Microsoft.Xna.Framework.Vector3[] offset;
        //Ctor
        public ObjectCenters(int size)
        {
            offset = new Microsoft.Xna.Framework.Vector3[size];
        }
    }

    public class ImplantModelSet
    {
        public Microsoft.Xna.Framework.Graphics.Model[] implantModels;
        public ImplantModelSet()
        {
            implantModels = new Microsoft.Xna.Framework.Graphics.Model[(int)EImplants.NumImplants];
        }
    }

    public class EnemyModelSet
    {
        //Standard render objects
        public Microsoft.Xna.Framework.Graphics.Model[] drones;
        public Microsoft.Xna.Framework.Graphics.Model factory;

        //Deferred renderer effects
        public SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect[] droneEffects;
        public SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect factoryEffect;

        //Sunburn Scene Objects
        public InstanceContainerSceneObject[] sunburnDrones;
        public InstanceContainerSceneObject sunburnFactory;

        /// <summary>
        /// Drones, their effects and their scene objects each hold one entry per drone type, and
        /// entries at the same index belong together; the factory fields start null.
        /// </summary>
        public EnemyModelSet()
        {
            drones = new Microsoft.Xna.Framework.Graphics.Model[(int)EDroneTypes.NumTypes];
            droneEffects = new SynapseGaming.LightingSystem.Effects.Deferred.DeferredObjectEffect[(int)EDroneTypes.NumTypes];
            sunburnDrones = new InstanceContainerSceneObject[(int)EDroneTypes.NumTypes];
        }
    }
}
