/*
 * Queues one-shot game sound effects by flag, plays each at most once per frame, and drives one
 * looping flame sound per player. Gameplay code sets bPlay on a PlaySound or sets a bPlayFlame
 * entry. Update plays every registered request at the master sound volume and clears it.
 * HookUpPlaySounds must run after the audio manager has loaded its effects, since it copies them
 * into the PlaySound objects and registers them in the list Update walks. Reset must run before
 * Update's flame handling, since it creates the per-player looping instances. An EMP request
 * silences every other one-shot request made in the same frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using ObmeDor.Engine;

namespace ObmeDor.CMA {
    /// <summary>
    /// A pending one-shot request: bPlay asks Update to play soundEffect, and lastTimePlayed counts
    /// seconds since the last play.
    /// </summary>
    public class PlaySound {
        public bool bPlay;
        public SoundEffect soundEffect;
        /// <summary>
        /// Starts at zero and Reset does not clear it, so a request made before the first Update
        /// waits until Update has added one frame's time.
        /// </summary>
        public float lastTimePlayed;
        public PlaySound() {

        }
    }
    public class CMAGameSounds {
        /// <summary>
        /// Cap on the flame loop volume; Update clips its sine swing to this, so the loop sits at
        /// this level for most of each cycle.
        /// </summary>
        const float maxFlameVolume = 0.1f;
        public PlaySound droneImpactSound; 
        public PlaySound factoryImpactSound; 
        public PlaySound wallImpactSound; 
        public PlaySound factoryExplosion;
        /// <summary>
        /// Indexed by drone type and sized to EDroneTypes.NumTypes, like droneSpawn.
        /// </summary>
        public PlaySound[] droneExplosion;

        public PlaySound miniRocketExplosion;
        public PlaySound rocketExplosion;

        public PlaySound ammoDrop;
        public PlaySound ammoTake;
        public PlaySound healthDrop;
        public PlaySound healthTake;

        public PlaySound mouseShocked;
        public PlaySound mouseDamaged;
        public PlaySound mouseDeath;

        public PlaySound quickBuy;
        public PlaySound invalid;
        public PlaySound empAcquire;
        public PlaySound empFire;

        /// <summary>
        /// Per-player requests for the looping flame sound; Update keeps that player's loop playing
        /// while the flag is set and stops it once the flag clears.
        /// </summary>
        public bool[] bPlayFlame;
        /// <summary>
        /// Seconds each player's flame loop has run; it drives the sine volume, and a value above
        /// zero tells Update the loop still needs stopping.
        /// </summary>
        float[] playFlameTime;

        public PlaySound[] droneSpawn;

        public PlaySound obstacleSpawn;
        public PlaySound factorySpawn;
        public PlaySound playerMouseSpawn;

        public PlaySound[] mouseTailSpin;

        /// <summary>
        /// The sounds Update and DebugPlayAllSounds act on; only HookUpPlaySounds fills it, so
        /// until then no one-shot request is played.
        /// </summary>
        List<PlaySound> playSoundList = new List<PlaySound>();
        /// <summary>
        /// Creates empty PlaySound slots with no effect attached; effects come from
        /// HookUpPlaySounds and flame instances from Reset.
        /// </summary>
        public CMAGameSounds() {
            droneExplosion = new PlaySound[(int)EDroneTypes.NumTypes];
            droneSpawn = new PlaySound[(int)EDroneTypes.NumTypes];
            for (int i = 0; i < (int)EDroneTypes.NumTypes; ++i) {
                droneExplosion[i] = new PlaySound();
                droneSpawn[i] = new PlaySound();
            }
            bPlayFlame = new bool[Gameplay.MaxPlayers];
            playFlameTime = new float[Gameplay.MaxPlayers];
            // Two tail-spin slots, filled from the first two mouse tail-spin effects.
            mouseTailSpin = new PlaySound[2];
            for (int i = 0; i < 2; ++i) {
                mouseTailSpin[i] = new PlaySound();
            }
            droneImpactSound = new PlaySound();
            factoryImpactSound = new PlaySound();
            wallImpactSound = new PlaySound();     
            factoryExplosion = new PlaySound();
            miniRocketExplosion = new PlaySound();
            rocketExplosion = new PlaySound();

            ammoDrop = new PlaySound();
            ammoTake = new PlaySound();
            healthDrop = new PlaySound();
            healthTake = new PlaySound();

            mouseShocked = new PlaySound();
            mouseDamaged = new PlaySound();
            mouseDeath = new PlaySound();

            quickBuy = new PlaySound();
            invalid = new PlaySound();
            empAcquire = new PlaySound();
            empFire = new PlaySound();

            obstacleSpawn = new PlaySound();
            factorySpawn = new PlaySound();
            playerMouseSpawn = new PlaySound();
        }

        /// <summary>
        /// Drops every pending request and flame timer, then rebuilds each player's flame loop for
        /// the stance in that player's save-game equipment.
        /// </summary>
        public void Reset() {
            droneImpactSound.bPlay = false;
            factoryImpactSound.bPlay = false;
            wallImpactSound.bPlay = false;
            factoryExplosion.bPlay = false;
            miniRocketExplosion.bPlay = false;
            rocketExplosion.bPlay = false;
            ammoDrop.bPlay = false;
            ammoTake.bPlay = false;
            healthDrop.bPlay = false;
            healthTake.bPlay = false;
            mouseShocked.bPlay = false;
            mouseDamaged.bPlay = false;
            mouseDeath.bPlay = false;
            quickBuy.bPlay = false;
            invalid.bPlay = false;
            empAcquire.bPlay = false;
            empFire.bPlay = false;
            obstacleSpawn.bPlay = false;
            factorySpawn.bPlay = false;
            playerMouseSpawn.bPlay = false;

            for (int i = 0; i < (int)EDroneTypes.NumTypes; ++i) {
                droneExplosion[i].bPlay = false;
                droneSpawn[i].bPlay = false;
            }

            for (int i = 0; i < bPlayFlame.Length; ++i) {
                bPlayFlame[i] = false;
                playFlameTime[i] = 0f;
            }

            mouseTailSpin[0].bPlay = false;
            mouseTailSpin[1].bPlay = false;

            // Stance 1 takes the turret heavy flamethrower sound and any other stance takes the
            // hand flamethrower sound; stanceType also indexes sfxWeaponStance, so it must be a
            // valid stance index.
            for (int i = 0; i < Gameplay.MaxPlayers; ++i) {
                int stanceType = GameData.saveGameContainer.saveGameData.scoreCard[i].playerEquip.stance;
                int flameWeapon = (int)EHandWeapons.FlameThrower;
                if (stanceType == 1) {
                    flameWeapon = (int)ETurretWeapons.HeavyFlameThrower;
                }

                // The old loop is disposed, which stops it, before a new one takes its place.
                if (GameData.audioManager.playingFlame[i] != null) {
                    GameData.audioManager.playingFlame[i].Dispose();
                }
                GameData.audioManager.playingFlame[i] = GameData.audioManager.sfxWeaponStance[stanceType].sfxWeapon[flameWeapon].sfxFire.CreateInstance();
                // Looping keeps the flame sound going for as long as Update leaves it playing,
                // instead of ending after one pass of the effect.
                GameData.audioManager.playingFlame[i].IsLooped = true;
            }
        }
        /// <summary>
        /// Attaches each PlaySound to its effect and appends it to the list Update walks; the flame
        /// loops are handled apart and are not in the list.
        /// </summary>
        public void HookUpPlaySounds() {
            droneImpactSound.soundEffect = GameData.audioManager.sfxImpact.metalHits[0];
            factoryImpactSound.soundEffect = GameData.audioManager.sfxImpact.metalHits[1];
            // Wall impacts share the factory explosion effect rather than a metal hit.
            wallImpactSound.soundEffect = GameData.audioManager.sfxExplosions.factoryExplosion;
            factoryExplosion.soundEffect = GameData.audioManager.sfxExplosions.factoryExplosion;

            playSoundList.Add(droneImpactSound);
            playSoundList.Add(factoryImpactSound);
            playSoundList.Add(wallImpactSound);
            playSoundList.Add(factoryExplosion);

            miniRocketExplosion.soundEffect = GameData.audioManager.sfxExplosions.miniRocketExplosion;
            rocketExplosion.soundEffect = GameData.audioManager.sfxExplosions.rocketExplosion;

            playSoundList.Add(miniRocketExplosion);
            playSoundList.Add(rocketExplosion);

            ammoDrop.soundEffect = GameData.audioManager.sfxPickupAmmo.drop;
            ammoTake.soundEffect = GameData.audioManager.sfxPickupAmmo.take;
            healthDrop.soundEffect = GameData.audioManager.sfxPickupHealth.drop;
            healthTake.soundEffect = GameData.audioManager.sfxPickupHealth.take;

            playSoundList.Add(ammoDrop);
            playSoundList.Add(ammoTake);
            playSoundList.Add(healthDrop);
            playSoundList.Add(healthTake);

            mouseShocked.soundEffect = GameData.audioManager.sfxEnemy.shockMouse;
            mouseDamaged.soundEffect = GameData.audioManager.sfxMouse.mouseDamage;
            mouseDeath.soundEffect = GameData.audioManager.sfxMouse.mouseDeath;

            playSoundList.Add(mouseShocked);
            playSoundList.Add(mouseDamaged);
            playSoundList.Add(mouseDeath);

            obstacleSpawn.soundEffect = GameData.audioManager.sfxSpawn.sfxObstacle;
            factorySpawn.soundEffect = GameData.audioManager.sfxSpawn.sfxFactory;
            playerMouseSpawn.soundEffect = GameData.audioManager.sfxSpawn.sfxPlayerMouse;

            playSoundList.Add(obstacleSpawn);
            playSoundList.Add(factorySpawn);
            playSoundList.Add(playerMouseSpawn);

            quickBuy.soundEffect = GameData.audioManager.sfxMisc.sfxQuickBuy;
            invalid.soundEffect = GameData.audioManager.sfxMenu.invalidSelection;
            empAcquire.soundEffect = GameData.audioManager.sfxMisc.sfxAwardNotify;
            empFire.soundEffect = GameData.audioManager.sfxExplosions.empExplosion;

            playSoundList.Add(quickBuy);
            playSoundList.Add(invalid);
            playSoundList.Add(empAcquire);
            playSoundList.Add(empFire);

            mouseTailSpin[0].soundEffect = GameData.audioManager.sfxMouse.mouseTailSpin[0];
            mouseTailSpin[1].soundEffect = GameData.audioManager.sfxMouse.mouseTailSpin[1];

            playSoundList.Add(mouseTailSpin[0]);
            playSoundList.Add(mouseTailSpin[1]);

            // Drone explosions and spawns are added per drone type, in type order, after the other
            // sounds.
            for (int i = 0; i < (int)EDroneTypes.NumTypes; ++i) {
                droneExplosion[i].soundEffect = GameData.audioManager.sfxExplosions.droneExplosions[i];
                playSoundList.Add(droneExplosion[i]);
                droneSpawn[i].soundEffect = GameData.audioManager.sfxSpawn.sfxDrone[i];
                playSoundList.Add(droneSpawn[i]);
            }
        }
        /// <summary>
        /// Raises every registered request at once; empFire is registered too, so Update ends up
        /// playing only the EMP sound on that frame.
        /// </summary>
        public void DebugPlayAllSounds() {
            int num = playSoundList.Count;
            for (int i = 0; i < num; ++i) {
                PlaySound p = playSoundList[i];
                p.bPlay = true;
            }
        }
        public void Update(float timeSeconds) {
            // Volume is read before the bypass check. While bypassed, nothing plays, no request is
            // cleared and no timer advances, so pending requests wait until bypass ends.
            float volume = GameData.audioManager.soundVolume;
            if (GameData.audioManager.bBypass) {
                return;
            }
            int num = playSoundList.Count;
            //If the EMP fires, no other sounds should play with it.
            if (empFire.bPlay) {
                // Clearing the whole list clears empFire too, so it is set again afterwards; the
                // flame loops are not in the list and keep going.
                for (int i = 0; i < num; ++i) {
                    playSoundList[i].bPlay = false;
                }
                empFire.bPlay = true;
            }
            for (int i = 0; i < num; ++i) {
                PlaySound p = playSoundList[i];
                // A sound plays only when its timer is above zero. With 1/60 s frames, a request
                // set before the very first Update waits one frame while the timer goes from 0 to
                // 0.0167. After a play the timer is zeroed and then advanced, so the same sound
                // can play again on the next frame. An unplayed request keeps bPlay set and
                // carries over.
                if (p.bPlay && p.lastTimePlayed > 0f) {
                    p.soundEffect.Play(volume, 0f, 0f);
                    p.lastTimePlayed = 0f;
                    p.bPlay = false;
                }
                p.lastTimePlayed += timeSeconds;
            }
            for (int i = 0; i < Gameplay.MaxPlayers; ++i) {
                if (bPlayFlame[i]) {
                    // The loop starts silent and gets its shaped volume below in the same frame.
                    if (GameData.audioManager.playingFlame[i].State != Microsoft.Xna.Framework.Audio.SoundState.Playing) {
                        GameData.audioManager.playingFlame[i].Volume = 0f;
                        GameData.audioManager.playingFlame[i].Play();
                    }
                    playFlameTime[i] += timeSeconds;
                    // Volume follows |sin t| clipped to maxFlameVolume. At t = 0.05 s it is about
                    // 0.05. From about 0.1 s to about 3.04 s it is held at 0.1, then it dips
                    // toward 0 near pi seconds before climbing back, giving a short fade every pi
                    // seconds.
                    float vol = (float)Math.Abs(Math.Sin(playFlameTime[i]));
                    if (vol > maxFlameVolume) {
                        vol = maxFlameVolume;
                    }
                    GameData.audioManager.playingFlame[i].Volume = vol;
                }
                else {
                    // The loop is stopped once, on the first frame after its flag clears; zeroing
                    // the timer makes the next firing start its fade from zero.
                    if (playFlameTime[i] > 0f) {
                        playFlameTime[i] = 0f;
                        GameData.audioManager.playingFlame[i].Stop();
                    }
                }
            }
        }
    }
}
