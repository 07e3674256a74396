/*
 * Holds shared CMA definitions: a gamepad texture source, enums for modes, difficulty, maps,
 * weapons, inventory, drones and awards, and structs that group sound effects and songs.
 * CMAGamePadTextures fills a three-slot array from content in LoadTexture and then serves images
 * by ID through GetTexture. Most enums end with a NumTypes-style entry whose value equals the
 * count of real entries before it. The sound structs only hold references and load nothing
 * themselves; WaveGameMode plays clips from VoiceNumbers, VoiceEvents and SFXGame. Because they
 * are structs, copying one copies the references, so both copies share the same SoundEffect
 * objects and arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
    //-------------------------------------
    // CMA Game Pad Textures
    //-------------------------------------
    public class CMAGamePadTextures : GamePadTextures
    {
        /// <summary>
        /// Stays null until LoadTexture runs, so calling GetTexture first throws a
        /// NullReferenceException.
        /// </summary>
        Texture2D[] textures;

        public override void LoadTexture(GameEngine game)
        {
            // Sized by the NumTextures entry, so there are 3 slots. A new ID placed before
            // NumTextures gets a slot, but that slot stays null unless a matching Load line is
            // added below.
            textures = new Texture2D[(int)EGamePadTextureID.NumTextures];

            // Asset names are resolved against the ContentManager's root directory, and a missing
            // asset makes Load throw a ContentLoadException.
            textures[(int)EGamePadTextureID.A] = game.Content.Load<Texture2D>("textures/UI/GamePad/ButtonA");
            textures[(int)EGamePadTextureID.B] = game.Content.Load<Texture2D>("textures/UI/GamePad/ButtonB");
            textures[(int)EGamePadTextureID.DPad] = game.Content.Load<Texture2D>("textures/UI/GamePad/ButtonDPad");
        }

        public override Texture2D GetTexture(EGamePadTextureID id)
        {
            // There is no range check, so NumTextures (3), or any cast value outside 0..2, throws
            // an IndexOutOfRangeException.
            return textures[(int)id];
        }
    }

    /// <summary>
    /// NumTypes gives the count (3) and is not a playable mode.
    /// </summary>
    public enum EGameMode
    {
        Wave,
        Endless,
        Versus,
        NumTypes,
    }

    public enum EDifficultyLevels
    {
        Easy,
        Medium,
        Hard,
        Insane,
        NumTypes
    }

    /// <summary>
    /// Values come from position, not from the digit in each name, so Mod3_DiscoLights is 2 and
    /// NumTypes is 3.
    /// </summary>
    public enum EProgramModifers
    {
        Mod0_RandomObstacles,
        Mod1_InfiniteAmmo,
        Mod3_DiscoLights,
        NumTypes
    }

    public enum EMaps
    {
        Cross,
        Ring,
        Square,
        Horizontal,
        Vertical,
        NumTypes
    }

    public enum EStance
    {
        Standing,
        Prone,
        NumStances
    }

    public enum BodyConstruct
    {
        Normal,
        Cyborg
    }

    public enum EHandWeapons
    {
        Handgun,
        SMG,
        Shotgun,
        GrenadeLauncher,
        FlameThrower,
        NumHandWeapons
    }

    public enum ETurretWeapons
    {
        HeavyMachineGun,
        RocketLauncher,
        HeavyFlameThrower,
        NumTurretWeapons
    }

    public enum EImplants
    {
        LeftArm,
        RightArm,
        LeftLeg,
        RightLeg,
        Tail,
        NumImplants
    }

    public enum EEquipment
    {
        Regeneration,
        Beacon,
        DoubleAmmo,
        ExtendedEMP,
        NumEquipment
    }

    /// <summary>
    /// EInvTypes and EItemCategory list the same seven groups in the same order, so casting between
    /// them keeps the ordinal: Maps is 5 in both.
    /// </summary>
    public enum EInvTypes
    {
        HandWeapons,
        TurretWeapons,
        Implants,
        Equipment,
        Modes,
        Maps,
        Modifiers,
        NumTypes,
    }

    /// <summary>
    /// None = -1 leaves Slow at 0 and NumTypes at 5, so None cannot index an array sized by
    /// NumTypes.
    /// </summary>
    public enum EDroneTypes
    {
        None = -1,
        Slow,
        Normal,
        Speedy,
        Tank,
        Deadly,
        NumTypes
    }

    public enum EInfoText
    {
        Welcome,
        PlayerSelect,
        Store,
        MusicPlayer,
        Progress,
        NumTexts
    }

    public enum EItemCategory
    {
        HandWeapon,
        TurretWeapon,
        CyberneticImplant,
        EquipmentUpgrade,
        GameModes,
        Maps,
        ProgramMods,
        NumCategories,
    }

    /// <summary>
    /// None is 0, which is the value of an uninitialised field, and NumTypes is 7.
    /// </summary>
    public enum EAwardLevels
    {
        None,
        Bronze,
        Silver,
        Gold,
        Platinum,
        Titanium,
        Insanium,
        NumTypes,
    }

    /// <summary>
    /// Has no access modifier, so it is internal to the assembly; totalAwards equals the 18 awards
    /// listed above it.
    /// </summary>
    enum EAwards
    {
        handWeaponsCollector,
        turretWeaponsCollector,
        implantCollector,
        equipmentCollector,
        gameModeCollector,
        mapCollector,
        modCollector,
        allItemCollector,
        waveSurvivor,
        teamWaveSurvivor,
        endlessSurvivor,
        teamEndlessSurvivor,
        quarterScore,
        halfScore,
        millionScore,
        secretTraining,
        secretHacker,
        secretVIP,
        totalAwards,
    }

    /// <summary>
    /// Marked so that .NET serializers honouring SerializableAttribute can write it; both fields
    /// are strings and may be null.
    /// </summary>
    [Serializable]
    public struct AwardInfo
    {
        public string name;
        public string description;
    }

    //-------------------------------------
    // SFXMouse
    //-------------------------------------
    //these are the sounds that even when the mouse is damaged,
    //are controlled completely by the mouse
    //thus SoundEffects are used
    public struct SFXMouse
    {
        public SoundEffect mouseDamage;
        public SoundEffect mouseDeath;

        /// <summary>
        /// The struct does not fix this array's length, so any index used to pick a clip must be
        /// checked against its length.
        /// </summary>
        public SoundEffect[] mouseTailSpin;
    }

    //-------------------------------------
    // SFXWeapon - 3 weapon type sounds
    //-------------------------------------
    public struct SFXWeapon
    {
        public SoundEffect sfxFire;
        public SoundEffect sfxReload;
        public SoundEffect sfxEmpty;
    }

    //-------------------------------------
    // SFXWeaponStance - 1 for each stanced
    //-------------------------------------
    public struct SFXWeaponStance
    {
        public SFXWeapon[] sfxWeapon;
    }

    //-------------------------------------
    // SFXEnemy
    //-------------------------------------
    public struct SFXEnemy
    {
        public SoundEffect shockMouse;
    }

    //-------------------------------------
    // SFXPickup
    //-------------------------------------
    public struct SFXPickup
    {
        public SoundEffect drop;
        public SoundEffect take;
    }

    //-------------------------------------
    // SFXImpact
    //-------------------------------------
    public struct SFXImpact
    {
        //use to play multiple sounds
        public SoundEffect[] metalHits;
    }

    //-------------------------------------
    // SFXExplosions
    //-------------------------------------
    public struct SFXExplosions
    {
        public SoundEffect empExplosion;
        public SoundEffect miniRocketExplosion;
        public SoundEffect rocketExplosion;
        public SoundEffect factoryExplosion;
        public SoundEffect[] droneExplosions;
    }

    //-------------------------------------
    // SFXSpawn
    //-------------------------------------
    public struct SFXSpawn
    {
        public SoundEffect sfxPlayerMouse;
        public SoundEffect sfxFactory;
        public SoundEffect sfxObstacle;

        public SoundEffect[] sfxDrone;
    }

    //-------------------------------------
    // SFXMenu - stock system effects
    //-------------------------------------
    public struct SFXMenu
    {
        public SoundEffect selectionChange;
        public SoundEffect selectItem;
        public SoundEffect invalidSelection;
    }

    public struct SFXGame
    {
        public SoundEffect newAward;
    }

    //-------------------------------------
    // SFXMisc - stock system effects
    //-------------------------------------
    public struct SFXMisc
    {
        public SoundEffect sfxPageFlipAlt;
        public SoundEffect sfxAwardNotify;
        public SoundEffect sfxQuickBuy;
    }

    public struct VoiceNumbers
    {
        /// <summary>
        /// WaveGameMode plays number[n] to voice countdown value n and checks n against this
        /// array's length first, so the highest number voiced is length minus one.
        /// </summary>
        public SoundEffect[] number;
    }

    public struct VoiceEvents
    {
        public SoundEffect playerDead;
        public SoundEffect nextWave;
        public SoundEffect gameOver;
    }

    public struct GameSongs
    {
        public Song menuSong;
        public Song[] levelSongs;
    }

    /// <summary>
    /// A plain value holder: in a default-constructed instance every field is false or 0.
    /// </summary>
    public struct GDShortcuts
    {
        public bool bInfiniteAmmo;
        public bool bInsane;
        public int difficultyInt;
        public bool bDiscoLights;
        public bool bOrthographic;
    }
}
