/*
 * Loads and plays the game's music and sound effects through the XNA content pipeline and
 * MediaPlayer. The constructor sizes the sound arrays, and LoadAudio stores the engine and loads
 * every fixed clip. LoadWeaponSounds later fills the fire, empty and reload clips for each weapon
 * from store item data using that stored engine, so it must run after LoadAudio. Volumes are kept
 * as 0 to 1 floats derived from the saved 0 to 10 settings by UpdateAudioLevels. bBypass skips
 * loading and menu sounds, and music calls do nothing unless the game has control of MediaPlayer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using ObmeDor.Core;
using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA
{
    public class CMAAudioManager : AudioManager
    {
        /// <summary>
        /// Array sizes here must match the indices that LoadAudio fills: three metal hits, one
        /// explosion and one spawn sound per drone type, two tail spins and five level songs;
        /// stance 0 holds hand weapons and stance 1 turret weapons.
        /// </summary>
        public CMAAudioManager() 
        {
            bBypass = false;
            this.sfxImpact.metalHits = new SoundEffect[3];
            this.sfxExplosions.droneExplosions = new SoundEffect[(int)EDroneTypes.NumTypes];
            this.sfxSpawn.sfxDrone = new SoundEffect[(int)EDroneTypes.NumTypes];
            this.sfxWeaponStance  = new SFXWeaponStance[2];
            this.sfxWeaponStance[0].sfxWeapon = new SFXWeapon[(int)EHandWeapons.NumHandWeapons];
            this.sfxWeaponStance[1].sfxWeapon = new SFXWeapon[(int)ETurretWeapons.NumTurretWeapons];
            // One flame sound instance slot per player.
            this.playingFlame = new SoundEffectInstance[Gameplay.MaxPlayers];
            this.sfxMouse.mouseTailSpin = new SoundEffect[2];
            this.gameSongs.levelSongs = new Song[5];
        }

        /// <summary>
        /// Engine stored by LoadAudio and used for every content load afterwards, including in
        /// LoadWeaponSounds.
        /// </summary>
        GameEngine game;
        /// <summary>
        /// Each is in the range 0 to 1, as passed to MediaPlayer.Volume and SoundEffect.Play.
        /// </summary>
        public float musicVolume, soundVolume, menuVolume;
        string weaponSoundPath = "audio/sfx2/weapons/";
        string explosionsSoundPath = "audio/sfx2/explosions/";
        string mouseSoundPath = "audio/sfx2/mouse/";
        public bool bPlayingSong;
        public SoundEffectInstance [] playingFlame;
        public SFXMenu sfxMenu;
        public SFXMisc sfxMisc;
        public SFXGame sfxGame;
        public SFXImpact sfxImpact;
        public SFXEnemy sfxEnemy;
        public SFXMouse sfxMouse;
        public SFXPickup sfxPickupAmmo, sfxPickupHealth;
        public SFXSpawn sfxSpawn;
        public SFXExplosions sfxExplosions;
        public SFXWeaponStance[] sfxWeaponStance;
        public SFXPickup[] pickups;

        public VoiceNumbers voiceNumbers;
        public VoiceEvents voiceEvents;
        public GameSongs gameSongs;
        #region AudioManager Implementation
        /// <summary>
        /// An index of -1 picks the menu song; any other value indexes levelSongs, so it must be 0
        /// to 4 or the array access throws.
        /// </summary>
        public override void PlaySong(int index)
        {
            if (MediaPlayer.GameHasControl)
            {
                Song song;
                if (index == -1)
                    song = gameSongs.menuSong;
                else
                    song = gameSongs.levelSongs[index];
                MediaPlayer.Volume = musicVolume;
                MediaPlayer.IsRepeating = true;
                // If the requested song is already the active one, it is only resumed when paused,
                // so a song that is playing is not restarted; any other song starts from the
                // beginning and loops because IsRepeating is set first.
                if (MediaPlayer.Queue.ActiveSong == song)
                {
                    if (MediaPlayer.State == MediaState.Paused)
                        MediaPlayer.Resume();
                }
                else
                    MediaPlayer.Play(song);
            }
        }
        public override void PauseSong(bool bPause)
        {
            if (MediaPlayer.GameHasControl)
            {
                if (bPause) MediaPlayer.Pause();
                else MediaPlayer.Resume();
            }
        }
        /// <summary>
        /// Menu sounds play at menuVolume with pitch and pan 0, and stay silent when bBypass is
        /// set.
        /// </summary>
        public override void PlayMenuSelectionChange()
        {
            if (bBypass) return;
            this.sfxMenu.selectionChange.Play(this.menuVolume, 0.0f, 0.0f);
        }
        public override void PlayMenuSelect()
        {
            if (bBypass) return;
            this.sfxMenu.selectItem.Play(this.menuVolume, 0.0f, 0.0f);
        }
        public override void PlayMenuInvalid()
        {
            if (bBypass) return;
            this.sfxMenu.invalidSelection.Play(this.menuVolume, 0.0f, 0.0f);
        }
        public override void UpdateAudioLevels()
        {
            // Saved levels are steps out of 10: the default 4 becomes 0.4, while 12 clamps to 1.0
            // and -2 clamps to 0.0.
            musicVolume = MathHelper.Clamp((float)GameData.saveGameContainer.saveGameData.musicVolume / 10.0f, 0.0f, 1.0f);
            soundVolume = MathHelper.Clamp((float)GameData.saveGameContainer.saveGameData.soundVolume / 10.0f, 0.0f, 1.0f);
            menuVolume = MathHelper.Clamp((float)GameData.saveGameContainer.saveGameData.menuVolume / 10.0f, 0.0f, 1.0f);
            // Only the music volume is pushed to MediaPlayer here; the menu volume is read each
            // time a menu sound plays.
            if (MediaPlayer.GameHasControl)
                MediaPlayer.Volume = musicVolume;
        }
        #endregion
        /// <summary>
        /// stanceIndex picks hand (0) or turret (1) weapons and weaponIndex picks a slot in that
        /// stance's array; the clip names come from the store item and are appended to the weapon
        /// sound folder.
        /// </summary>
        public void LoadWeaponSounds(int stanceIndex, int weaponIndex, StoreItemWeapon storeItemWeapon)
        {
            if (bBypass) return;

            this.sfxWeaponStance[stanceIndex].sfxWeapon[weaponIndex].sfxFire = this.game.Content.Load<SoundEffect>(this.weaponSoundPath + storeItemWeapon.fireSound);
            this.sfxWeaponStance[stanceIndex].sfxWeapon[weaponIndex].sfxEmpty = this.game.Content.Load<SoundEffect>(this.weaponSoundPath + storeItemWeapon.emptySound);
            this.sfxWeaponStance[stanceIndex].sfxWeapon[weaponIndex].sfxReload = this.game.Content.Load<SoundEffect>(this.weaponSoundPath + storeItemWeapon.reloadSound);
        }

        public override void LoadAudio(GameEngine game)
        {
            this.game = game;
            // Volumes are reset to full before the bypass check, so they hold 1.0 even when
            // loading is bypassed, until UpdateAudioLevels applies the saved settings.
            musicVolume = 1.0f;
            soundVolume = 1.0f;
            menuVolume = 1.0f;
            if (bBypass) return;
            this.sfxMenu.selectionChange = game.Content.Load<SoundEffect>("audio/sfx/menu/menu_ping");
            this.sfxMenu.selectItem = game.Content.Load<SoundEffect>("audio/sfx/menu/menu_selection");
            this.sfxMenu.invalidSelection = game.Content.Load<SoundEffect>("audio/sfx/menu/menu_wrong");

            // Explosions
            this.sfxExplosions.empExplosion = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "EMP 4");
            this.sfxExplosions.factoryExplosion = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Factory Explosion");            
            // Drone explosion clips are stored by EDroneTypes value, with five types filled here.
            this.sfxExplosions.droneExplosions[(int)EDroneTypes.Slow] = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Ferret Drone Explode");
            this.sfxExplosions.droneExplosions[(int)EDroneTypes.Normal] = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Snake Drone Explode");
            this.sfxExplosions.droneExplosions[(int)EDroneTypes.Speedy] = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Cat Drone Explode");
            this.sfxExplosions.droneExplosions[(int)EDroneTypes.Tank] = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Owl Drone Explode");
            this.sfxExplosions.droneExplosions[(int)EDroneTypes.Deadly] = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Dog Drone Explode");
            this.sfxExplosions.miniRocketExplosion = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Mini Rocket Explode");
            this.sfxExplosions.rocketExplosion = this.game.Content.Load<SoundEffect>(this.explosionsSoundPath + "Rocket Launcher Explode");

            // Impact
            this.sfxImpact.metalHits[0] = this.game.Content.Load<SoundEffect>("audio/sfx/impact/metal_01");
            this.sfxImpact.metalHits[1] = this.game.Content.Load<SoundEffect>("audio/sfx/impact/metal_02");
            this.sfxImpact.metalHits[2] = this.game.Content.Load<SoundEffect>("audio/sfx/impact/metal_03");
            
            // Enemy
            this.sfxEnemy.shockMouse = this.game.Content.Load<SoundEffect>(this.mouseSoundPath + "Robot Shock Mouse");

            // Mouse
            this.sfxMouse.mouseDamage = this.game.Content.Load<SoundEffect>(this.mouseSoundPath + "Mouse Damage");
            this.sfxMouse.mouseDeath = this.game.Content.Load<SoundEffect>(this.mouseSoundPath + "Mouse Death Throe");
            this.sfxMouse.mouseTailSpin[0] = this.game.Content.Load<SoundEffect>(this.mouseSoundPath + "Tail Whip");
            this.sfxMouse.mouseTailSpin[1] = this.game.Content.Load<SoundEffect>(this.mouseSoundPath + "Cyborg Tail Whip");

            // Pickups
            this.sfxPickupAmmo.drop = this.game.Content.Load<SoundEffect>("audio/sfx2/pickups/Ammo Drop");
            this.sfxPickupAmmo.take = this.game.Content.Load<SoundEffect>("audio/sfx2/pickups/Ammo Pickup");
            this.sfxPickupHealth.drop = this.game.Content.Load<SoundEffect>("audio/sfx2/pickups/Health Drop");
            this.sfxPickupHealth.take = this.game.Content.Load<SoundEffect>("audio/sfx2/pickups/Health Pickup");

            // Spawn
            this.sfxSpawn.sfxDrone[(int)EDroneTypes.Slow] = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Ferret Spawn");
            this.sfxSpawn.sfxDrone[(int)EDroneTypes.Normal] = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Snake Spawn");
            this.sfxSpawn.sfxDrone[(int)EDroneTypes.Speedy] = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Cat Spawn");
            this.sfxSpawn.sfxDrone[(int)EDroneTypes.Tank] = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Owl Spawn");
            this.sfxSpawn.sfxDrone[(int)EDroneTypes.Deadly] = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Dog Spawn");
            this.sfxSpawn.sfxObstacle = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Obstacle Spawn");
            this.sfxSpawn.sfxFactory = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Factory Spawn");
            this.sfxSpawn.sfxPlayerMouse = this.game.Content.Load<SoundEffect>("audio/sfx2/spawn/Mouse Spawn");

            // Game
            this.sfxGame.newAward = this.game.Content.Load<SoundEffect>("audio/sfx2/menu/Item Select");

            // Voice Numbers
            int numberVoices = 11;
            string numberSoundPath;
            this.voiceNumbers.number = new SoundEffect[numberVoices];
            for (int i = 0; i < numberVoices; i++)
            {
                if (i == 10)
                    numberSoundPath = "audio/voice/numbers/speech_10";
                else
                    numberSoundPath = "audio/voice/numbers/speech_0" + i.ToString();
                this.voiceNumbers.number[i] = game.Content.Load<SoundEffect>(numberSoundPath);
            }

            // Voice Events
            this.voiceEvents.gameOver = game.Content.Load<SoundEffect>("audio/voice/events/gameover");
            this.voiceEvents.nextWave = game.Content.Load<SoundEffect>("audio/voice/events/nextwave");
            this.voiceEvents.playerDead = game.Content.Load<SoundEffect>("audio/voice/events/playerdead");

            // Music
            this.gameSongs.menuSong = game.Content.Load<Song>("audio/music/MenuTheme_02");
            this.gameSongs.levelSongs[0] = game.Content.Load<Song>("audio/music/Trancendance_03");
            this.gameSongs.levelSongs[1] = game.Content.Load<Song>("audio/music/BringMe7");
            this.gameSongs.levelSongs[2] = game.Content.Load<Song>("audio/music/SpacedOut");
            this.gameSongs.levelSongs[3] = game.Content.Load<Song>("audio/music/PeptoRmx");
            this.gameSongs.levelSongs[4] = game.Content.Load<Song>("audio/music/DontFunkWithTheChuck");

            // Misc
            this.sfxMisc.sfxPageFlipAlt = this.game.Content.Load<SoundEffect>("audio/sfx2/misc/Page Flip Alt");
            // This loads the same asset as sfxGame.newAward, and ContentManager caches by asset
            // name, so both fields refer to one loaded sound.
            this.sfxMisc.sfxAwardNotify = this.game.Content.Load<SoundEffect>("audio/sfx2/menu/Item Select");
			this.sfxMisc.sfxQuickBuy = this.game.Content.Load<SoundEffect>("audio/sfx2/misc/Spend Cash SuperFast_Rowan");
        }
    }
}
