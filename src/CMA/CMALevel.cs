/*
 * Runs one arena match. The constructor builds pooled enemies, spawners, pickups, obstacles and
 * walls once. Reset returns them to their pools, reloads the room, picks the game mode from the
 * saved arena settings and sets up team and bullet masks. Each frame, Update drives the game mode,
 * pickups, killing streaks and a two-stage end-of-match countdown. Draw sends the level model,
 * lights, drones and players to the Sunburn renderer, then layers bullets, spotlights, particles,
 * bloom and overlays on top. Door state callbacks and the game events registered in Init move door
 * panels and portal triggers in and out of collision and play. LoadContent must run before Reset,
 * because Reset uses the renderers it stores, and arenaGameScreen must be set before Reset reads
 * its players.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;


namespace ObmeDor.CMA
{
    /// <summary>
    /// Level subclass for the arena mode. The per-type object lists live in the inherited
    /// gameObjMgr, indexed by CMAObjectTypes values. Spawns and removals here pair a pool call with
    /// AddGameObject or RemoveGameObject, so the lists and pools stay in step.
    /// </summary>
    public class CMALevel : Level
    {
        /// <summary>
        /// AddRandomObstacles also uses this as the base obstacle density per spawn tile, before
        /// the difficulty term is taken off.
        /// </summary>
        public const float IsoRotateSpeed = 0.05f;

        /// <summary>
        /// Hard cap tested in SpawnEnemy. The enemy pool holds 400 objects, so map-layer and
        /// stress-test drones, which skip that test, are limited only by the pool.
        /// </summary>
        public const int MaxSpawnedEnemies = 300;
        public const int MaxSpawners = 100;
        public const int MaxPickups = 100;
        /// <summary>
        /// Per-frame throttles checked in SpawnEnemy, against counters that Update zeroes at the
        /// start of each frame.
        /// </summary>
        public const int MaxSpawnsPerFrame = 16;
        public const int MaxSpawnAttemptsPerFrame = 16;

        /// <summary>
        /// Collision mask given to walls, obstacles, spawners, breakable containers and drones. The
        /// player attacks in this class reach an object only when its mask shares a bit with the
        /// player's firingMask.
        /// </summary>
        public const byte enemyCollisionMask = 239;

        /// <summary>
        /// Four pixel offsets of one tile each, (0,-h), (w,0), (0,h) and (-w,0), tried in that
        /// order by GetSpawnLocation.
        /// </summary>
        public Vector2[] spawnLocations;

        /// <summary>
        /// Last nonzero readings from the benchmark around the pickup and streak checks in Update
        /// and around most of Draw. A zero reading leaves the previous value in place.
        /// </summary>
        public double updateTime;
        public double drawTime;

        public OrthoRenderer orthoRenderer;
        public SunburnRenderer sunburnRenderer;

        /// <summary>
        /// The first three counters are zeroed in Reset. pickupIDCounter is advanced in InitPickup.
        /// </summary>
        public int enemyIDCounter;
        public int factoryIDCounter;
        public int triggerIDCounter;
        public int pickupIDCounter;

		/// <summary>
		/// Seconds allowed between kills in one streak. A streak is banked once timeSinceLastKill
		/// passes this value. The streak banner lasts this long, and the score message twice as
		/// long. Reset sets it to 1.
		/// </summary>
		private float killingStreakTimeout;

        public ArenaGameScreen arenaGameScreen;
        
        /// <summary>
        /// First end stage. ForceEndGame and CheckEndGame set it. UpdateGameEndTransition then
        /// counts gameEndTransitionTime past the timeout and hands over to bGameEndDelay.
        /// </summary>
        public bool bGameEndTransition;
        public float gameEndTransitionTime;
        public const float gameEndTransitionTimeout = 1.0f;

        public bool bGameEndDelay;
        public float gameEndDelayTime;
        public const float gameEndDelayTimeout = 1.0f;

        public CMAGameMode currentGameMode;
        /// <summary>
        /// Indexed by EGameMode. When training is completed, Reset takes currentGameMode from this
        /// array using the saved mode. Otherwise it uses trainingGameMode directly, which has no
        /// slot here.
        /// </summary>
        public CMAGameMode[] gameModes;

        public WaveGameMode waveGameMode;
        public EndlessGameMode endlessGameMode;
        public VersusGameMode versusGameMode;
        public TrainingGameMode trainingGameMode;

        /// <summary>
        /// Players whose equipment has Beacon set to 1. The list is filled at room load and trimmed
        /// in PlayerDead.
        /// </summary>
        public List<GameObject> beaconPlayers;
        /// <summary>
        /// Live member count per team, indexed by scoreCard.team. InitTeams counts active players
        /// and PlayerDead takes one off. CheckEndGame ends a versus match when fewer than two
        /// entries stay above zero.
        /// </summary>
        public int[] teamMembers;

        /// <summary>
        /// Seconds a pickup may lie on the floor before CheckPickups removes it. Reset sets it from
        /// difficulty, and it is also passed to the pickup draw call.
        /// </summary>
        public float pickupTimeout = 0;

        /// <summary>
        /// Preallocated object stores. InitPools fills them, and ResetPools resets each at the
        /// start of every Reset.
        /// </summary>
        public GameObjectPool enemyPool;
        public GameObjectPool destructablePool;
        public GameObjectPool pickupPool;
        public GameObjectPool wallPool;
        public GameObjectPool spawnerPool;

        /// <summary>
        /// Reset sets all three to zero. The armor value set through SetDroneArmorBonus is added to
        /// each new drone's hit points in InitMonster.
        /// </summary>
        private int droneArmorBonus = 0;
        private int droneAttackBonus = 0;
        private float droneSpeedBonus = 0;

        /// <summary>
        /// Per-frame spawn counters, zeroed at the top of Update and in Reset, and compared against
        /// MaxSpawnsPerFrame and MaxSpawnAttemptsPerFrame.
        /// </summary>
        public int enemySpawnsThisFrame = 0;
        public int spawnAttempsThisFrame = 0;

        public DiscoLightManager discoLightMgr;
        
        /// <summary>
        /// Multiplier on drone move and turn speed, set in Reset from difficulty.
        /// </summary>
        public float enemySpeedMod;

        public CMALevel()
        {
            // Offsets are in pixels, one tile along each axis, so GetSpawnLocation can test the
            // tile next to a spawner's rectangle.
            spawnLocations = new Vector2[4];
            spawnLocations[0] = new Vector2(0, -TileEngine.TileHeight);
            spawnLocations[1] = new Vector2(TileEngine.TileWidth, 0);
            spawnLocations[2] = new Vector2(0, TileEngine.TileHeight);
            spawnLocations[3] = new Vector2(-TileEngine.TileWidth, 0);

            // The array length comes from EGameMode.NumTypes. The training mode is built below but
            // not stored in the array.
            gameModes = new CMAGameMode[(int)EGameMode.NumTypes];

            // Each mode object receives this level when it is built.
            waveGameMode = new WaveGameMode(this);
            endlessGameMode = new EndlessGameMode(this);
            versusGameMode = new VersusGameMode(this);
            trainingGameMode = new TrainingGameMode(this);

            gameModes[(int)EGameMode.Wave] = waveGameMode;
            gameModes[(int)EGameMode.Endless] = endlessGameMode;
            gameModes[(int)EGameMode.Versus] = versusGameMode;

            beaconPlayers = new List<GameObject>();
            // One member counter per team, up to PlayerMouse.MaxTeams.
            teamMembers = new int[PlayerMouse.MaxTeams];

            InitPools();

            droneArmorBonus = 0;
            droneAttackBonus = 0;
            droneSpeedBonus = 0.0f;

            // Presizing the inherited per-type lists to their caps lets them grow to those limits
            // without reallocating during play.
            gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Capacity = Gameplay.MaxPlayers;
            gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Capacity = MaxSpawnedEnemies;
            gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Capacity = MaxSpawners;
            gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects.Capacity = MaxSpawners;
            gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects.Capacity = MaxPickups;

            discoLightMgr = new DiscoLightManager();
        }

        /// <summary>
        /// Builds every pooled object up front, with names such as "enemy0" to "enemy399": 100
        /// destructables, 400 enemies, 100 spawners, 100 pickups and 200 walls. Calling it again
        /// replaces each pool with fresh objects.
        /// </summary>
        public void InitPools()
        {
            enemyPool = new GameObjectPool();
            destructablePool = new GameObjectPool();
            pickupPool = new GameObjectPool();
            wallPool = new GameObjectPool();
            spawnerPool = new GameObjectPool();

            int poolSize = 0;

            poolSize = MaxSpawners;
            destructablePool.SetPoolSize(poolSize);

            for (int loop = 0; loop < poolSize; loop++)
            {
                destructablePool.SetObject(loop, new DestructableGameObject("destructable" + loop, CMAObjectTypes.Destructable));
            }

            poolSize = 400;
            enemyPool.SetPoolSize(poolSize);

            for (int loop = 0; loop < poolSize; loop++)
            {
                enemyPool.SetObject(loop, new Enemy("enemy" + loop, CMAObjectTypes.Enemy));
            }

            poolSize = MaxSpawners;
            spawnerPool.SetPoolSize(poolSize);

            for (int loop = 0; loop < poolSize; loop++)
            {
                spawnerPool.SetObject(loop, new Spawner("spawner" + loop, CMAObjectTypes.Spawner));
            }

            poolSize = MaxPickups;
            pickupPool.SetPoolSize(poolSize);

            for (int loop = 0; loop < poolSize; loop++)
            {
                pickupPool.SetObject(loop, new Pickup("pickup" + loop, CMAObjectTypes.Pickup));
            }

            poolSize = 200;
            wallPool.SetPoolSize(poolSize);

            for (int loop = 0; loop < poolSize; loop++)
            {
                // Walls are plain static GameObjects. AddCollisionLayerData links them into the
                // collision grid without adding them to gameObjMgr.
                wallPool.SetObject(loop, new GameObject("wall" + loop, CMAObjectTypes.Static));
            }
        }

        /// <summary>
        /// Reset calls this before LoadLevelRoom, so the walls and obstacles for the new room come
        /// from freshly reset pools.
        /// </summary>
        public void ResetPools()
        {
            enemyPool.Reset();
            destructablePool.Reset();
            pickupPool.Reset();
            wallPool.Reset();
            spawnerPool.Reset();
        }

        /// <summary>
        /// Wires static hooks and event listeners to this level, so door state changes and room
        /// events reach the handlers below.
        /// </summary>
        public override void Init()
        {
            // These are static hooks. After this call they refer to this level and its gameplay
            // until another Init overwrites them.
            GameObject.gameplay = gameplay;

            DoorStateManager.doorOpenCallback = DoorOpen;
            DoorStateManager.doorClosingCallback = DoorClosing;

            DisplayMessage.game = gameplay.gameEngine;

            // Each event name is routed to a private handler below. The casts select the
            // GameEventSystem.EventFunction delegate type.
            gameEventSystem.AddEventListener(CMAGameEvents.OpenDoors, ((GameEventSystem.EventFunction)EventOpenDoors));
            gameEventSystem.AddEventListener(CMAGameEvents.CloseDoors, ((GameEventSystem.EventFunction)EventCloseDoors));
            gameEventSystem.AddEventListener(CMAGameEvents.PowerDoor, ((GameEventSystem.EventFunction)EventPowerDoor));
            gameEventSystem.AddEventListener(CMAGameEvents.DisplayMessage, ((GameEventSystem.EventFunction)EventDisplayMessage));

            // base.Init runs last, after the hooks and listeners above are in place.
            base.Init();
        }

        /// <summary>
        /// Rebuilds the match for the current room, and the order matters. Pools are reset before
        /// LoadLevelRoom draws walls and obstacles from them. The disco light rectangle needs the
        /// loaded room size. Team, mask and shortcut setup come after the game mode is chosen and
        /// the players are placed.
        /// </summary>
        public override void Reset()
        {
            enemySpawnsThisFrame = 0;
            spawnAttempsThisFrame = 0;

            droneArmorBonus = 0;
            droneAttackBonus = 0;
            droneSpeedBonus = 0.0f;

            base.Reset();

            GameData.gameSounds.Reset();

            beaconPlayers.Clear();

            orthoRenderer.Reset();
            sunburnRenderer.Reset();
            bulletSystem.Clear();

            enemyIDCounter = 0;
            factoryIDCounter = 0;
            triggerIDCounter = 0;

            ResetPools();

            LoadLevelRoom();

            // Disco lights range over the whole room in pixels. A 20 by 15 tile map gives a
            // rectangle 20 x TileWidth wide and 15 x TileHeight high.
            discoLightMgr.SetRect(new Rectangle(0, 0, roomMap.size.X * TileEngine.TileWidth, roomMap.size.Y * TileEngine.TileHeight));

            if (GameData.saveGameContainer.saveGameData.bTrainingCompleted)
            {
                // The saved mode value indexes gameModes directly, so it must be Wave, Endless or
                // Versus, the slots the constructor fills.
                currentGameMode = gameModes[(int)(GameData.saveGameContainer.saveGameData.arenaGameConfig.mode)];
            }
            else
            {
                currentGameMode = trainingGameMode;
            }

            // The chosen mode gets its difficulty before the player count and its own Reset.
            currentGameMode.SetDifficulty(GameData.shortcuts.difficultyInt);
            // The count that Player Select (or training) stored for this match.
            currentGameMode.SetNumPlayers(gameplay.numPlayers);
            currentGameMode.Reset();

            killingStreakTimeout = 1.0f;

            // Both end stages start cleared, so CheckEndGame watches again from the first frame.
            bGameEndTransition = false;
            gameEndTransitionTime = 0.0f;

            bGameEndDelay = false;
            gameEndDelayTime = 0.0f;

            bSaveCrash = true;

            // Pickup lifetime in seconds falls by 15 per difficulty step: difficulty 0 gives 45, 1
            // gives 30 and 2 gives 15.
            pickupTimeout = ((3 - GameData.shortcuts.difficultyInt) * 15);

            // Drone speed scale changes by 0.1 per difficulty step and equals 1.0 at difficulty 2:
            // difficulty 0 gives 0.8 and 1 gives 0.9.
            enemySpeedMod = 1.0f - ((3 - 1) - GameData.shortcuts.difficultyInt) * 0.1f;

            // These read arenaGameScreen.players and the chosen game mode, so they run last.
            InitTeams();
            InitBulletMasks();
            InitShortcuts();
        }

        /// <summary>
        /// Clears every team count, then adds one per active player slot. Inactive slots are
        /// skipped, so each teamMembers entry starts as the number of active players on that team.
        /// </summary>
        private void InitTeams()
        {
            for (int loop = 0; loop < PlayerMouse.MaxTeams; loop++)
            {
                teamMembers[loop] = 0;
            }

            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];

                if (player.bActive)
                {
                    teamMembers[player.scoreCard.team]++;
                }
            }
        }

        private void InitBulletMasks()
        {
            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];

                if (player.bActive)
                {
                    // Each team owns one bit. Team 2 gives teamMask 4, so the player's firingMask
                    // becomes 251, every bit but its own, and its collisionMask is 4. The player's
                    // attacks then pass over itself and teammates but reach other teams and any
                    // object with a bit outside the team's. Team numbers must be below 8 to fit
                    // the byte.
                    byte teamMask = (byte)(1 << player.scoreCard.team);
                    player.firingMask = (byte)~teamMask;
                    player.collisionMask = teamMask;
                }
            }
        }

        private void InitShortcuts()
        {
            // Modifiers are read by EProgramModifers index from the saved arena settings.
            // Projection 0 selects the orthographic view.
            GameData.shortcuts.bInfiniteAmmo = GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod1_InfiniteAmmo];
            GameData.shortcuts.bDiscoLights = GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod3_DiscoLights];
            GameData.shortcuts.bOrthographic = (GameData.saveGameContainer.saveGameData.arenaGameConfig.projection == 0);

            // Versus always runs with infinite ammo, whatever the saved modifier says.
            if (currentGameMode == gameModes[(int)EGameMode.Versus])
            {
                GameData.shortcuts.bInfiniteAmmo = true;
            }
        }

        /// <summary>
        /// Clears and re-rolls obstacles, but only when the random obstacles modifier is on. With
        /// it off, existing obstacles stay where they are.
        /// </summary>
        public void RearrangeRandomObstacles()
        {
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod0_RandomObstacles])
            {
                RemoveRandomObstacles();
                AddRandomObstacles();
            }
        }

        private void RemoveRandomObstacles()
        {
            // Each pass removes element 0, so the loop ends only once RemoveGameObject has emptied
            // the Destructable list. Each removed object goes back to destructablePool.
            while (gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects.Count > 0)
            {
                DestructableGameObject obstacle = (DestructableGameObject)gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects[0];
                RemoveGameObject(obstacle);
                destructablePool.ReleaseObject(obstacle);
            }
        }

        private void AddRandomObstacles()
        {
            // The obstacle count is the spawn area times (0.05 - 0.02 x difficulty), truncated. An
            // area of 400 gives 20 at difficulty 0. Difficulty 3 makes the factor negative, and
            // the clamp below turns the result into zero.
            int spawnArea = roomMap.GetSpawnArea();
            int numObstacles = (int)(spawnArea * (IsoRotateSpeed - 0.02f * GameData.shortcuts.difficultyInt));

            if (numObstacles < 0)
            {
                numObstacles = 0;
            }

            for (int loop = 0; loop < numObstacles; loop++)
            {
                // The pool object is taken before a free location is known. When no location is
                // found, it goes back to the pool and the loop moves on without placing it.
                DestructableGameObject obstacle = (DestructableGameObject)destructablePool.GetObject();

                Point location = GetRandomLocationSafe();

                if (location.X == -1 && location.Y == -1)
                {
                    destructablePool.ReleaseObject(obstacle);
                    continue;
                }

                // Tile coordinates become pixel positions here, and each obstacle fills exactly
                // one tile.
                obstacle.SetPosition(new Vector2(location.X * TileEngine.TileWidth, location.Y * TileEngine.TileHeight));
                obstacle.SetSize(new Point(TileEngine.TileWidth, TileEngine.TileHeight));

                // Obstacles are static, start with 1000 hit points and use the same collision mask
                // as walls.
                obstacle.hitPoints = 1000;
                obstacle.bStatic = true;
                obstacle.collisionMask = enemyCollisionMask;

                AddGameObject(obstacle);

                // The model gets the same quarter turn about X that Draw applies to the level
                // model. It is then turned about Y by a random multiple of 90 degrees, giving one
                // of four facings.
                obstacle.transform3D.SetRotationX(Microsoft.Xna.Framework.MathHelper.PiOver2 * -1);
                float rot = GameData.random.Next(4) * Microsoft.Xna.Framework.MathHelper.PiOver2;
                obstacle.transform3D.SetRotationY(rot);

                GameData.gameSounds.obstacleSpawn.bPlay = true;
            }
        }

        public override void LoadLevel(string levelName)
        {
            base.LoadLevel(levelName);
        }

        /// <summary>
        /// Loads the room, then builds its collision grid: map size, wall cells, each active
        /// player, and obstacles when the modifier is on. Player slots are added to gameObjMgr in
        /// slot order, and that list order decides which roomMap.playerStart entry each player
        /// receives.
        /// </summary>
        public override void LoadLevelRoom()
        {
            base.LoadLevelRoom();

            // The camera follows players only on maps marked scrollable.
            camera2D.bFollowPlayers = roomMap.bScrollable;

            collisionMgr.SetMapSize(roomMap.size);
            AddCollisionLayerData(roomMap.collisionLayer, enemyCollisionMask);

            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];

                if (player.bActive)
                {
                    // prev and next are the cell-list links that the attack methods walk. Clearing
                    // them drops any links left from the previous room before the player is linked
                    // again.
                    player.prev = null;
                    player.next = null;

                    // bSolid is false only for the AddGameObject call and is set back to true
                    // right after it.
                    player.bSolid = false;
                    AddGameObject(player);
                    player.bSolid = true;

                    if (player.scoreCard.playerEquip.equipment[(int)EEquipment.Beacon] == 1)
                    {
                        beaconPlayers.Add(player);
                    }
                }
            }

            int index = 0;

            // The nth player in the list gets playerStart[n], converted from tiles to pixels.
            // roomMap.playerStart needs at least as many entries as there are players.
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count; loop++)
            {
                GameObject player = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects[loop];

                Point playerStart = roomMap.playerStart[index];
                playerStart.X = playerStart.X * TileEngine.TileWidth;
                playerStart.Y = playerStart.Y * TileEngine.TileHeight;

                player.SetPosition(playerStart);

                index++;

                // Players join the collision grid only after they have their start positions.
                collisionMgr.AddLink(player);
            }

            // Obstacles come after the players are placed. GetRandomLocationSafe still keeps them
            // off player start tiles.
            if (GameData.saveGameContainer.saveGameData.arenaGameConfig.modifiers[(int)EProgramModifers.Mod0_RandomObstacles])
            {
                AddRandomObstacles();
            }

            GameData.gameSounds.playerMouseSpawn.bPlay = true;
        }

        /// <summary>
        /// Turns every cell whose value is exactly 1 into a one-tile wall taken from wallPool. The
        /// wall is linked into the collision grid only. When GetObject returns null, that cell gets
        /// no wall object.
        /// </summary>
        public void AddCollisionLayerData(CollisionLayer collisionLayer, byte collisionMask)
        {
            for (int loopY = 0, maxY = collisionLayer.Height; loopY < maxY; loopY++)
            {
                for (int loopX = 0, maxX = collisionLayer.Width; loopX < maxX; loopX++)
                {
                    int index = collisionLayer.GetCellIndex(loopX, loopY);

                    if (index == 1)
                    {
                        GameObject wall = wallPool.GetObject();

                        if (wall != null)
                        {
                            wall.bStatic = true;
                            wall.rect = new Rectangle((loopX * TileEngine.TileWidth), (loopY * TileEngine.TileHeight), TileEngine.TileWidth, TileEngine.TileHeight);
                            wall.position = new Vector2(wall.rect.X, wall.rect.Y);
                            wall.collisionMask = collisionMask;
                            collisionMgr.AddLink(wall);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each nonzero cell value n places a drone of template n - 1 on that tile through
        /// SpawnMonster, which skips player starts and blocked tiles. A room without an "Enemy"
        /// layer adds none.
        /// </summary>
        public void AddEnemyLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("Enemy");

            if (oLayer != null)
            {
                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            SpawnMonster(w, h, index - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each nonzero cell value n puts a spawner of spawn type n - 1 on that tile. These
        /// spawners take their spawn rate from the game mode but their type from the map.
        /// </summary>
        public void AddFactoryLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("Spawner");

            if (oLayer != null)
            {
                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            AddSpawner(w, h, index - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds doors in two passes. The object strings first create one Door each, in string
        /// order. Then each nonzero cell value n makes a one-tile panel for the door at index n - 1
        /// of the Door list, so that list must hold just these doors in this order.
        /// </summary>
        public void AddDoorLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("Door");

            if (oLayer != null)
            {
                // add in the doors from the object layers property data
                for (int loop = 0, maxLoop = oLayer.GetObjectCount(); loop < maxLoop; loop++)
                {
                    AddDoor(loop, oLayer.GetObjectString(loop));
                }

                // add all the door objects from the objectlayer cell data
                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            // Panels are named by their tile, so their names are unique within the
                            // room.
                            DoorObject doorObject = new DoorObject("doorObject_" + w + "_" + h, CMAObjectTypes.DoorObject);
                            doorObject.SetPosition(w * TileEngine.TileWidth, h * TileEngine.TileHeight);
                            doorObject.SetSize(TileEngine.TileWidth, TileEngine.TileHeight);

                            Door owner = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[index - 1]));
                            owner.AddDoorObject(doorObject);

                            // A panel enters the level only while its door is not open. After
                            // that, DoorOpen and DoorClosing switch its collision link on and off.
                            if (owner.doorStateManager.doorState != DoorState.Open)
                            {
                                AddGameObject(doorObject);
                            }

                            // Only portal doors get a trigger per panel, covering the same tile
                            // and owned by the door. The trigger goes into play now only if the
                            // door starts open; afterwards DoorOpen and DoorClosing add and remove
                            // it.
                            if (owner.portal != null)
                            {
                                Trigger doorTrigger = new Trigger("trigger_" + w + "_" + h, CMAObjectTypes.Trigger);
                                doorTrigger.triggerType = TriggerType.Door;
                                doorTrigger.owner = owner;
                                doorTrigger.SetRect(new Rectangle(w * TileEngine.TileWidth, h * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight));
                                owner.portal.triggers.Add(doorTrigger);

                                if (owner.doorStateManager.doorState == DoorState.Open)
                                {
                                    AddGameObject(doorTrigger);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places each object string using the cell that holds its 1-based number: cell value n
        /// puts string n - 1 at that tile. Cell values must lie between 1 and the object count. A
        /// string with no matching cell stays at tile (0, 0), and if two cells hold the same
        /// number, the later one in row order wins.
        /// </summary>
        public void AddItemLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("Item");

            if (oLayer != null)
            {
                int maxObjects = oLayer.GetObjectCount();
                Point[] gridLocations = new Point[maxObjects];

                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            gridLocations[index - 1].X = w;
                            gridLocations[index - 1].Y = h;
                        }
                    }
                }

                for (int loop = 0; loop < maxObjects; loop++)
                {
                    AddItem(loop, gridLocations[loop].X, gridLocations[loop].Y, oLayer.GetObjectString(loop));
                }
            }
        }

        /// <summary>
        /// Same placement rule as AddItemLayer, here for the "BreakableContainer" layer, with each
        /// string passed to AddBreakableContainer.
        /// </summary>
        public void AddBreakableContainerLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("BreakableContainer");

            if (oLayer != null)
            {
                int maxObjects = oLayer.GetObjectCount();
                Point[] gridLocations = new Point[maxObjects];

                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            gridLocations[index - 1].X = w;
                            gridLocations[index - 1].Y = h;
                        }
                    }
                }

                for (int loop = 0; loop < maxObjects; loop++)
                {
                    AddBreakableContainer(loop, gridLocations[loop].X, gridLocations[loop].Y, oLayer.GetObjectString(loop));
                }
            }
        }

        /// <summary>
        /// Same placement rule as AddItemLayer, here for the "ItemHolder" layer, with each string
        /// passed to AddItemHolder.
        /// </summary>
        public void AddItemHolderLayer()
        {
            ObjectLayer oLayer = roomMap.GetObjectLayerByName("ItemHolder");

            if (oLayer != null)
            {
                int maxObjects = oLayer.GetObjectCount();
                Point[] gridLocations = new Point[maxObjects];

                for (int h = 0; h < oLayer.Height; h++)
                {
                    for (int w = 0; w < oLayer.Width; w++)
                    {
                        int index = oLayer.GetCellIndex(w, h);

                        if (index > 0)
                        {
                            gridLocations[index - 1].X = w;
                            gridLocations[index - 1].Y = h;
                        }
                    }
                }

                for (int loop = 0; loop < maxObjects; loop++)
                {
                    AddItemHolder(loop, gridLocations[loop].X, gridLocations[loop].Y, oLayer.GetObjectString(loop));
                }
            }
        }

        /// <summary>
        /// Callback from a DoorStateManager once its door is open. It finds every door that uses
        /// that manager, takes its panels out of the collision grid and puts its portal triggers
        /// into play. Several doors can share one manager, and each one is handled.
        /// </summary>
        public void DoorOpen(DoorStateManager dsm)
        {
            for (int loopGO = 0; loopGO < gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count; loopGO++)
            {
                Door owner = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loopGO]));

                if (owner.doorStateManager == dsm)
                {
                    for (int loopDO = 0; loopDO < owner.doorObjects.Count; loopDO++)
                    {
                        DoorObject doorObject = owner.doorObjects[loopDO];

                        collisionMgr.RemoveLink(doorObject);
                    }

                    // The portal's triggers, one per panel, are added once for the whole door.
                    if (owner.portal != null)
                    {
                        for (int t = 0; t < owner.portal.triggers.Count; t++)
                        {
                            AddGameObject(owner.portal.triggers[t]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of DoorOpen, called as a door starts closing. Panels are linked back into
        /// collision and portal triggers are removed from play.
        /// </summary>
        public void DoorClosing(DoorStateManager dsm)
        {
            for (int loopGO = 0; loopGO < gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count; loopGO++)
            {
                Door owner = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loopGO]));

                if (owner.doorStateManager == dsm)
                {
                    for (int loopDO = 0; loopDO < owner.doorObjects.Count; loopDO++)
                    {
                        DoorObject doorObject = owner.doorObjects[loopDO];

                        collisionMgr.AddLink(doorObject);
                    }

                    if (owner.portal != null)
                    {
                        for (int t = 0; t < owner.portal.triggers.Count; t++)
                        {
                            RemoveGameObject(owner.portal.triggers[t]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the OpenDoors event by calling Open on every door's state manager. The args
        /// string is not read.
        /// </summary>
        private void EventOpenDoors(string args)
        {
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count; loop++)
            {
                Door door = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loop]));

                door.doorStateManager.Open();
            }
        }

        private void EventCloseDoors(string args)
        {
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count; loop++)
            {
                Door door = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loop]));

                door.doorStateManager.Close();
            }
        }

        /// <summary>
        /// The message file path is the room directory with the event argument appended as is; no
        /// separator is added.
        /// </summary>
        private void EventDisplayMessage(string args)
        {
            string msgPath = levelMap.roomDir + args;
            displayMessage.Load(msgPath);
        }

        /// <summary>
        /// args is a comma-separated list of door names, split without trimming, so a space after a
        /// comma stays part of the name looked up. Names with no matching door are skipped.
        /// </summary>
        private void EventPowerDoor(string args)
        {
            string[] doorNames = args.Split(new char[] { ',' });

            foreach (string doorName in doorNames)
            {
                Door door = ((Door)(gameObjMgr[(int)CMAObjectTypes.Door].GetObjectByName(doorName)));
                if (door != null)
                {
                    door.doorStateManager.PowerDoor();
                }
            }
        }

        /// <summary>
        /// Lays out up to MaxSpawnedEnemies type-0 drones in rows of 19 tiles from the map origin.
        /// Loop 20 goes to tile (1, 1), and loop 299, the last, to (14, 15). Tiles that are player
        /// starts or blocked are skipped, not moved.
        /// </summary>
        public override void StressTestReset()
        {
            int maxDrones = MaxSpawnedEnemies;

            for (int loop = 0; loop < maxDrones; loop++)
            {
                int x = loop % 19;
                int y = loop / 19;

                if (x >= 19)
                {
                    break;
                }

                if (y >= 19)
                {
                    return;
                }

                SpawnMonsterStressTest(x, y);
            }
        }

        /// <summary>
        /// base.LoadContent runs first. The two renderers are shared GameData instances, stored
        /// here for Reset, Update and Draw.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            orthoRenderer = GameData.orthoRenderer;
            orthoRenderer.LoadContent();

            sunburnRenderer = GameData.sunburnRenderer;
            sunburnRenderer.LoadContent();
        }

        /// <summary>
        /// Always reports success and loads nothing itself.
        /// </summary>
        public override bool Load()
        {
            return true;
        }

        /// <summary>
        /// Makes two passes over the pickup list. First, each active player claims every pickup its
        /// rectangle overlaps, and a pickup leaves only when TakePickup accepts it. Then any pickup
        /// whose lifeTime has passed pickupTimeout is removed. Removed pickups go back to
        /// pickupPool.
        /// </summary>
        public void CheckPickups()
        {
            List<GameObject> players = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;
            List<GameObject> pickups = gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects;

            // pickup objects
            for (int playerLoop = 0; playerLoop < players.Count; playerLoop++)
            {
                PlayerMouse player = (PlayerMouse)players[playerLoop];

                if (!player.bActive)
                {
                    continue;
                }

                Rectangle playerRect = player.rect;

                for (int pickupLoop = 0; pickupLoop < pickups.Count; pickupLoop++)
                {
                    Pickup pickup = (Pickup)pickups[pickupLoop];

                    if (pickup.rect.Intersects(playerRect))
                    {
                        if (player.TakePickup(pickup))
                        {
                            RemoveGameObject(pickup);
                            pickupPool.ReleaseObject(pickup);
                            // The index steps back one, so after the removal the same slot is
                            // checked again rather than skipping the next pickup.
                            pickupLoop--;
                        }
                    }
                }
            }

            for (int pickupLoop = 0; pickupLoop < pickups.Count; pickupLoop++)
            {
                Pickup pickup = (Pickup)pickups[pickupLoop];

                if (pickup.lifeTime > pickupTimeout)
                {
                    RemoveGameObject(pickup);
                    pickupPool.ReleaseObject(pickup);
                    pickupLoop--;
                }
            }
        }

        /// <summary>
        /// Starts a quarter-second fade-out on the arena screen. LoadNextRoom runs as the
        /// transition's callback, so the room is rebuilt only after the fade.
        /// </summary>
        private void LoadNextRoomFadeOut()
        {
            ArenaGameScreen arenaGameScreen = (ArenaGameScreen)gameplay.gameEngine.screenSystem.GetScreen(CMAScreens.CMAGameScreen);
            arenaGameScreen.StartTransition(0.25f, ETransitionType.Out, LoadNextRoom);
        }

        /// <summary>
        /// Vibration is stopped before Reset rebuilds the room.
        /// </summary>
        private void LoadNextRoom()
        {
            TurnOffVibration();
            Reset();
        }

        public override void TurnOffVibration()
        {
            List<GameObject> players = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;

            for (int playerLoop = 0; playerLoop < players.Count; playerLoop++)
            {
                PlayerMouse player = (PlayerMouse)players[playerLoop];
                player.vibration.Reset();
            }
        }

        public int GetMonsterCount()
        {
            return gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count;
        }

        public int GetSpawnerCount()
        {
            return gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;
        }

        /// <summary>
        /// Marks the end transition and destroys every player. The loop always reads element 0 and
        /// ends only when the list is empty, so each DestoryGameObject call must take the player
        /// out of the Player list.
        /// </summary>
        public void ForceEndGame()
        {
            bGameEndTransition = true;

            while (gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count > 0)
            {
                PlayerMouse player = (PlayerMouse)gameObjMgr[(int)CMAObjectTypes.Player].gameObjects[0];

                DestoryGameObject(player);
            }
        }

        /// <summary>
        /// Acts only while no end stage is active and the match has not ended. Versus ends when
        /// fewer than two teams still have members; every other mode ends when the Player list is
        /// empty. Either way, only bGameEndTransition is set here.
        /// </summary>
        public void CheckEndGame()
        {
            if (gameplay.bGameEnded == false && !bGameEndTransition && !bGameEndDelay)
            {
                if (currentGameMode == versusGameMode)
                {
                    int activeTeams = 0;

                    for (int loop = 0; loop < PlayerMouse.MaxTeams; loop++)
                    {
                        if (teamMembers[loop] > 0)
                        {
                            activeTeams++;
                        }
                    }

                    if (activeTeams < 2)
                    {
                        bGameEndTransition = true;
                    }
                }
                else if (gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count == 0)
                {
                    bGameEndTransition = true;
                }
            }
        }

        /// <summary>
        /// Frame order: reset the spawn counters, handle the collision freeze, check for the end,
        /// update the overlay and Sunburn renderers, then hold while a message shows. The end
        /// stages advance next, and nothing more runs once the match has ended or while paused.
        /// Otherwise the game mode updates, unless the whole map is in view or an end stage runs.
        /// The base update, pickups, streaks, vibration, renderer, disco lights and sounds follow.
        /// </summary>
        public override void Update(float timeSeconds)
        {
            enemySpawnsThisFrame = 0;
            spawnAttempsThisFrame = 0;

            // If a collision was hit, merely update the level keys so we can fly around
            if (collisionMgr.bCollision && collisionMgr.bStopOnCollision)
            {
                // While a stopping collision is flagged, the level freezes and the first gamepad's
                // left stick pans the camera 16 pixels per unit of deflection each frame. Y is
                // flipped because the stick reports up as positive, while screen Y grows downward.
                Vector2 direction = gameplay.gameEngine.gameInput.currentGamePadState[0].ThumbSticks.Left;
                direction.Y *= -1;

                camera2D.cameraFocus += direction * 16;
                return;
            }

            CheckEndGame();

            GameData.overlayRenderer.Update(timeSeconds);
            GameData.sunburnRenderer.Update(timeSeconds);

            if (displayMessage.bDisplay)
            {
                displayMessage.Update(timeSeconds);
                return;
            }

            // The delay stage is updated before the transition stage. On the frame the transition
            // hands over, the delay starts counting only on the next frame.
            if (bGameEndDelay)
            {
                UpdateGameEndDelay(timeSeconds);
            }

            if (bGameEndTransition)
            {
                UpdateGameEndTransition(timeSeconds);
            }

            if (gameplay.bGameEnded)
            {
                return;
            }

            if (gameplay.bPauseGameplay)
            {
                return;
            }

            // The game mode holds during both end stages and while the view fits the whole map,
            // but base.Update and PostUpdate still run.
            if (!ViewControl.bFitEntireMap && !bGameEndDelay && !bGameEndTransition)
            {
                currentGameMode.Update(timeSeconds);
            }

            base.Update(timeSeconds);
            currentGameMode.PostUpdate();

            StartBenchmark();

            CheckPickups();
            CheckKillingStreak();
            UpdatePlayerVibrations(timeSeconds);

            // A zero reading leaves updateTime at its last value.
            double usage = StopBenchmark();
            if (usage > 0)
            {
                updateTime = usage;
            }

            orthoRenderer.Update(timeSeconds);

            discoLightMgr.Update(timeSeconds, gameplay.gameEngine.vizData);

            GameData.gameSounds.Update(timeSeconds);
        }

        /// <summary>
        /// DestoryGameObject sets timeSinceLastKill to exactly 0 when the player kills an enemy.
        /// The streak banner is therefore refreshed on a frame with a fresh kill and shows the new
        /// count for killingStreakTimeout seconds.
        /// </summary>
        private void CheckKillingStreak()
        {
            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];

                if (player.bActive)
                {
                    if (player.timeSinceLastKill == 0)
                    {
                        String message = "STREAK: " + player.killingStreak;
                        GameData.overlayRenderer.SetPlayerChainMessage(player.index, message, killingStreakTimeout, true);
                    }
                }
            }
        }

        /// <summary>
        /// Vibration is advanced only for players that are active and alive.
        /// </summary>
        private void UpdatePlayerVibrations(float timeSeconds)
        {
            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];

                if (player.bActive && !player.bDead)
                {
                    player.vibration.Update(timeSeconds);
                }
            }
        }

        /// <summary>
        /// Each Draw helper below opens one sprite batch with the camera transform, and only when
        /// its list has objects. It draws them sorted by texture and then ends the batch.
        /// </summary>
        public void DrawDoors(float totalSeconds, Camera2D camera2D)
        {
            if (gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count > 0)
            {
                gameplay.gameEngine.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Texture, SaveStateMode.None, camera2D.TransformMatrix);

                for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count; loop++)
                {
                    Door door = (Door)gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loop];
                    door.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
                }

                gameplay.gameEngine.spriteBatch.End();
            }
        }

        public void DrawItems(float totalSeconds, Camera2D camera2D)
        {
            if (gameObjMgr[(int)CMAObjectTypes.Item].gameObjects.Count > 0)
            {
                gameplay.gameEngine.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Texture, SaveStateMode.None, camera2D.TransformMatrix);

                for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Item].gameObjects.Count; loop++)
                {
                    Item item = (Item)gameObjMgr[(int)CMAObjectTypes.Item].gameObjects[loop];
                    item.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
                }

                gameplay.gameEngine.spriteBatch.End();
            }
        }

        public void DrawItemHolders(float totalSeconds, Camera2D camera2D)
        {
            if (gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects.Count > 0)
            {
                gameplay.gameEngine.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Texture, SaveStateMode.None, camera2D.TransformMatrix);

                for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects.Count; loop++)
                {
                    ItemHolder itemHolder = (ItemHolder)gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects[loop];
                    itemHolder.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
                }

                gameplay.gameEngine.spriteBatch.End();
            }
        }

        public void DrawBreakableContainers(float totalSeconds, Camera2D camera2D)
        {
            if (gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects.Count > 0)
            {
                gameplay.gameEngine.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Texture, SaveStateMode.None, camera2D.TransformMatrix);

                for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects.Count; loop++)
                {
                    BreakableContainer breakableContainer = (BreakableContainer)gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects[loop];
                    breakableContainer.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
                }

                gameplay.gameEngine.spriteBatch.End();
            }
        }

        public void DrawPickups(float totalSeconds, Camera2D camera2D)
        {
            if (gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects.Count > 0)
            {
                gameplay.gameEngine.spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Texture, SaveStateMode.None, camera2D.TransformMatrix);

                for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects.Count; loop++)
                {
                    Pickup pickup = (Pickup)gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects[loop];
                    pickup.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
                }

                gameplay.gameEngine.spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws the Sunburn scene first: level model, two directional lights, spawners, obstacles,
        /// drones, pickups, players with their flashlights, and optional disco lights. The ortho
        /// pass follows with bullets, player spotlights, EMP effects and particles. Then come
        /// in-game text, bloom, the overlay, any message and the game mode's own drawing. The
        /// benchmark covers everything up to the particles.
        /// </summary>
        public override void Draw(float totalSeconds)
        {
            List<GameObject> players = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;
            int levelID = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;

            StartBenchmark();

            if (ViewControl.bWireframe)
            {
                gameplay.gameEngine.GraphicsDevice.RenderState.FillMode = FillMode.WireFrame;
            }

            orthoRenderer.DrawInit(players);

            // Sunburn uses the ortho renderer's matrices prepared by DrawInit, so both passes
            // share one camera.
            sunburnRenderer.projection = orthoRenderer.matrixProjection;
            sunburnRenderer.view = orthoRenderer.matrixRotatedView;
            sunburnRenderer.world = orthoRenderer.matrixWorld;

            // The level model gets the same quarter turn about X used on spawners and obstacles.
            Matrix matrixRotationOffset = Matrix.CreateRotationX(Microsoft.Xna.Framework.MathHelper.PiOver2 * -1);

            int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;
            sunburnRenderer.SubmitRenderObject(ModelManager.levelModelsSunburn[map], matrixRotationOffset);

            Vector3 toLight = Vector3.Zero;

            // mapLighting sets the strength of both directional lights: 0 gives 1.0, 1 gives 0.4
            // and any other value gives 0.01. One light points along +Z. The other lies in the XY
            // plane at (sin time, cos time), so it circles as time grows.
            int ambientLighting = GameData.saveGameContainer.saveGameData.arenaGameConfig.mapLighting;

            if (ambientLighting == 0)
            {
                toLight = Vector3.Zero;
                toLight.Z = 1;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 1.0f);

                toLight.X = (float)System.Math.Sin(time);
                toLight.Y = (float)System.Math.Cos(time);
                toLight.Z = 0;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 1.0f);
            }
            else if (ambientLighting == 1)
            {
                toLight = Vector3.Zero;
                toLight.Z = 1;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 0.4f);

                toLight.X = (float)System.Math.Sin(time);
                toLight.Y = (float)System.Math.Cos(time);
                toLight.Z = 0;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 0.4f);
            }
            else
            {
                toLight = Vector3.Zero;
                toLight.Z = 1;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 0.01f);

                toLight.X = (float)System.Math.Sin(time);
                toLight.Y = (float)System.Math.Cos(time);
                toLight.Z = 0;
                sunburnRenderer.SubmitDirectionalLight(toLight, Color.White, 0.01f);
            }

            // Each instanced draw takes the whole live list of its type. Obstacles use the model
            // set for the saved map index.
            sunburnRenderer.DrawSunburnInstancedModel(ModelManager.enemyModelSet.sunburnFactory,
                gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects);

            sunburnRenderer.DrawSunburnInstancedModel(ModelManager.sunburnObstacleContainer[levelID], 
                gameObjMgr[(int)CMAObjectTypes.Destructable].gameObjects);

            sunburnRenderer.DrawDronesInstanced(
                gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects);

            sunburnRenderer.DrawSunburnPickups(
                gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects, pickupTimeout);

            for (int loop = 0; loop < players.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)players[loop];

                if (!player.bActive)
                {
                    continue;
                }

                sunburnRenderer.DrawPlayerMouse(player);

                // flashlight sunburn light
                Vector3 spotLightPosition = new Vector3(1000, 900, -50);
                // The flashlight sits at the player's 3D position, moved to its rectangle centre
                // and set to Z -20. It points along unit X rotated by the negative of the player's
                // Y rotation, so it turns with the player. Its color comes from the player's saved
                // fur color entry.
                Vector3 spotLightPos = player.transform3D.GetPosition();
                Vector3 spotLightDirection = (spotLightPos - spotLightPosition);
                spotLightDirection.Normalize();
                Vector2 spotLightDirection2 = MathFunctions.RotateVectorAroundCenterRadians(new Vector2(1, 0), -player.transform3D.GetRotationY());
                spotLightPosition = new Vector3(spotLightDirection2, 0);

                spotLightPos.Z = -20;
                spotLightPos.X += player.rect.Width / 2;
                spotLightPos.Y += player.rect.Height / 2;

                Color spotLightColor = TextureManager.playerSkinColors[GameData.saveGameContainer.saveGameData.scoreCard[player.index].playerEquip.furColorIndex].flashLightColor;

                sunburnRenderer.SubmitSpotLight(spotLightPos,
                    spotLightPosition, spotLightColor, 20, 500, 45, false, 1.0f);
            }

            if (GameData.shortcuts.bDiscoLights)
            {
                DrawDiscoLights();
            }

            sunburnRenderer.Draw(totalSeconds);
            Viewport viewport = gameplay.gameEngine.GraphicsDevice.Viewport;

            int resolutionX = viewport.Width;
            int resolutionY = viewport.Height;

            // Bullets are drawn by the ortho renderer after the Sunburn scene, and its render
            // state is reset before the spotlight passes.
            orthoRenderer.DrawInstancedBullets(bulletSystem);
            orthoRenderer.ResetRenderState();
            orthoRenderer.ResetInstancedModelChanges();

            orthoRenderer.SetSpotlightChanges();

            for (int loop = 0; loop < players.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)players[loop];

                if (!player.bActive)
                {
                    continue;
                }

                orthoRenderer.DrawPlayerMouseSpotlight(player);
            }

            // EMP effects are drawn for every player with bEmpActive, without the bActive test
            // used for spotlights.
            for (int loop = 0; loop < players.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)players[loop];

                if (!player.bEmpActive)
                {
                    continue;
                }

                orthoRenderer.DrawPlayerMouseEMP(player);
            }

            orthoRenderer.DrawParticles(totalSeconds);

            // A zero reading leaves drawTime unchanged.
            double usage = StopBenchmark();
            if (usage > 0)
            {
                drawTime = usage;
            }

            GameData.overlayRenderer.DrawInGameText(totalSeconds);

            // The in-game text is drawn before bloom so it is bloomed. The overlay drawn after
            // bloom is not.
            gameplay.gameEngine.bloom.Draw(totalSeconds);

            // draw overlay text no bloom
            GameData.overlayRenderer.Draw(totalSeconds);

            if (displayMessage.bDisplay)
            {
                displayMessage.Draw(gameplay.gameEngine.spriteBatch, totalSeconds);
            }

            currentGameMode.Draw(totalSeconds);
        }

        /// <summary>
        /// Places discoLightMgr.numLights spotlights on a circle around the manager's center, at Z
        /// -200. Each light's angle is its own rotationalOffset plus the shared rotation. The
        /// radius is distance x maxDistance x the map's disco radius modifier. Colors are pulled
        /// toward white by brightness, so a red light at brightness 0.5 becomes (1, 0.5, 0.5).
        /// </summary>
        public void DrawDiscoLights()
        {
            // Every light's range is size x maxDistance, truncated to an int.
            int offsetRadius = (int)(discoLightMgr.size * discoLightMgr.maxDistance);

            int map = GameData.saveGameContainer.saveGameData.arenaGameConfig.map;
            Vector3 mapRadiiOffset = ModelManager.mapCenters.offset[map];

            // The aim point takes the absolute X and Z of the map center offset, moves Z into Y
            // and sets Z to 0. Each light then points from its position toward that point.
            mapRadiiOffset.X = System.Math.Abs(mapRadiiOffset.X);
            mapRadiiOffset.Z = System.Math.Abs(mapRadiiOffset.Z);
            mapRadiiOffset.Y = mapRadiiOffset.Z;
            mapRadiiOffset.Z = 0;

            for (int loop = 0; loop < discoLightMgr.numLights; loop++)
            {
                DiscoLight discoLight = discoLightMgr.discoLights[loop];

                Vector2 offset = new Vector2(discoLightMgr.distance * (discoLightMgr.maxDistance * TextureManager.mapDiscoRadiusMod[map]), 0);
                Vector2 rotatedOffset = MathFunctions.RotateVectorAroundCenterRadians(offset, 
                    discoLight.rotationalOffset + discoLightMgr.rotation);

                int lightX = discoLightMgr.center.X + (int)rotatedOffset.X;
                int lightY = discoLightMgr.center.Y + (int)rotatedOffset.Y;

                Vector4 lightColor = discoLight.color.ToVector4();
                lightColor.X = MathHelper.Lerp(lightColor.X, 1, discoLightMgr.brightness);
                lightColor.Y = MathHelper.Lerp(lightColor.Y, 1, discoLightMgr.brightness);
                lightColor.Z = MathHelper.Lerp(lightColor.Z, 1, discoLightMgr.brightness);

                Color color = new Color(lightColor);

                Vector3 lightPosition = new Vector3(lightX, lightY, -200);
                Vector3 lightDirection = mapRadiiOffset - lightPosition;
                lightDirection.Normalize();

                sunburnRenderer.SubmitSpotLight(lightPosition, lightDirection, color, 10,
                    offsetRadius, 90, true, 1.0f);
            }
        }

        /// <summary>
        /// Takes x and y as pixel coordinates, unlike the tile-based overload below. Spawn type and
        /// rate come from the current game mode, and spawnDelay starts at 0. Returns null when the
        /// spawner pool gives nothing; the spawn sound plays only when a spawner is placed.
        /// </summary>
        private Spawner AddSpawner(int x, int y)
        {
            Spawner spawner = (Spawner)spawnerPool.GetObject();
            if (spawner == null)
            {
                return null;
            }

            spawner.spawnDelay = 0;

            spawner.bActive = true;

            spawner.SetPosition(new Vector2(x, y));
            spawner.SetSize(new Point(TileEngine.TileWidth, TileEngine.TileHeight));

            spawner.hitPoints = 10;
            spawner.respawnTimer = 0.0f;
            spawner.respawnRate = currentGameMode.spawnRate;
            spawner.spawnType = currentGameMode.spawnType;
            spawner.collisionMask = enemyCollisionMask;

            GameData.gameSounds.factorySpawn.bPlay = true;

            spawner.transform3D.SetRotationX(Microsoft.Xna.Framework.MathHelper.PiOver2 * -1);
            spawner.transform3D.GetMatrix();
            AddGameObject(spawner);

            return spawner;
        }

        /// <summary>
        /// Map-layer spawner at tile (x, y), with the type taken from the layer. spawnDelay is not
        /// set here, and no sound plays.
        /// </summary>
        private void AddSpawner(int x, int y, int type)
        {
            Spawner spawner = (Spawner)spawnerPool.GetObject();
            if (spawner == null)
            {
                return;
            }

            spawner.bActive = true;

            spawner.SetPosition(new Vector2(x * TileEngine.TileWidth, y * TileEngine.TileHeight));
            spawner.SetSize(new Point(TileEngine.TileWidth, TileEngine.TileHeight));

            spawner.hitPoints = 10;
            spawner.respawnTimer = 0.0f;
            spawner.respawnRate = currentGameMode.spawnRate;
            spawner.spawnType = type;
            spawner.collisionMask = enemyCollisionMask;

            spawner.transform3D.SetRotationX(Microsoft.Xna.Framework.MathHelper.PiOver2 * -1);
            spawner.transform3D.GetMatrix();
            AddGameObject(spawner);
        }

        /// <summary>
        /// The door string holds uniqueID, doorStateID and an animation type name, with an optional
        /// fourth field "Portal:a:b:..." whose colon-separated parts go to
        /// DoorPortal.CreateFromStringArray. Fewer than three fields throws on the array index. The
        /// animation object is created from its type name.
        /// </summary>
        private void AddDoor(int index, string doorDataString)
        {
            string[] doorDataStrings = doorDataString.Split(new char[] { ',' });

            string uniqueID = doorDataStrings[0].Trim();
            string doorStateID = doorDataStrings[1].Trim();
            string doorName = doorDataStrings[2].Trim();

            Door door = new Door(uniqueID, CMAObjectTypes.Door);

            door.doorStateManager = levelMap.GetDoorStateManager(doorStateID);
            door.animDoor = (AnimDoor)(Core.Core.CreateObjectByName(doorName));

            // get textures
            Texture2D normalTexture = gameplay.gameEngine.Content.Load<Texture2D>("TileMap/Tiles/door01");
            Texture2D emissiveTexture = gameplay.gameEngine.Content.Load<Texture2D>("TileMap/Tiles/doorway01");
            door.animDoor.SetDoorTextures(normalTexture, emissiveTexture);

            // determine if it's a portal door or not
            if (doorDataStrings.Length > 3)
            {
                // Only the "Portal:" text is stripped, so "Portal:x:y" yields the parts x and y.
                string portalString = doorDataStrings[3].Replace("Portal:", "");
                string[] portalDataStrings = portalString.Split(new char[] { ':' });

                door.portal = DoorPortal.CreateFromStringArray(portalDataStrings);
            }

            AddGameObject(door);
        }

        /// <summary>
        /// The game object name joins the layer index and uniqueID; index 3 with uniqueID abc gives
        /// item_holder_3_abc, so names stay distinct even when IDs repeat. The holder takes its
        /// texture's size and sits at the tile's top-left corner.
        /// </summary>
        private void AddItemHolder(int index, int x, int y, string itemHolderDataString)
        {
            string[] itemHolderDataStrings = itemHolderDataString.Split(new char[] { ',' });

            // "uniqueID, item_unique_ID, item_holder_texture"
            string holderName = "item_holder_" + index + "_" + itemHolderDataStrings[0].Trim();

            ItemHolder itemHolder = new ItemHolder(holderName, CMAObjectTypes.ItemHolder);
            itemHolder.targetItem = itemHolderDataStrings[1].Trim();

            Texture2D texture = gameplay.gameEngine.Content.Load<Texture2D>("textures/itemholders/" + itemHolderDataStrings[2].Trim());
            itemHolder.texture = texture;

            Rectangle rect = new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, texture.Width, texture.Height);
            itemHolder.SetPosition(rect.X, rect.Y);
            itemHolder.SetSize(rect.Width, rect.Height);

            if (itemHolderDataStrings.GetLength(0) > 4)
            {
                // An optional fifth field such as "Event:PowerDoor:d1:d2" gives eventName
                // PowerDoor and targets d1 and d2, each trimmed.
                string eventString = itemHolderDataStrings[4].Replace("Event:", "");
                string[] strArray = eventString.Split(new char[] { ':' });

                itemHolder.eventName = strArray[0].Trim();

                for (int loop = 1; loop < strArray.GetLength(0); loop++)
                {
                    itemHolder.eventTargets.Add(strArray[loop].Trim());
                }
            }

            AddGameObject(itemHolder);
        }

        /// <summary>
        /// Named by uniqueID alone. typeName selects the crate animation class. The crate sits at
        /// the tile's top-left with its texture's size and 20 hit points, and uses the same
        /// collision mask as walls.
        /// </summary>
        private void AddBreakableContainer(int index, int x, int y, string bcDataString)
        {
            string[] bcDataStrings = bcDataString.Split(new char[] { ',' });

            // "uniqueID, typeName, texture"
            string bcName = bcDataStrings[0].Trim();

            BreakableContainer breakableContainer = new BreakableContainer(bcName, CMAObjectTypes.Destructable);
            breakableContainer.animCrate = (AnimCrate)(Core.Core.CreateObjectByName(bcDataStrings[1].Trim()));

            Texture2D texture = gameplay.gameEngine.Content.Load<Texture2D>("textures/itemholders/" + bcDataStrings[2].Trim());
            breakableContainer.animCrate.SetTexture(texture);

            Rectangle rect = new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, texture.Width, texture.Height);
            breakableContainer.SetPosition(rect.X, rect.Y);
            breakableContainer.SetSize(rect.Width, rect.Height);

            // Position is a Vector2, so the animation gets its own copy, set once here after
            // SetPosition.
            breakableContainer.animCrate.position = breakableContainer.position;

            breakableContainer.collisionMask = enemyCollisionMask;

            breakableContainer.SetHitPoints(20);

            AddGameObject(breakableContainer);
        }

        /// <summary>
        /// The item's game name joins the index and uniqueID, and the second field becomes
        /// item.uniqueID. The item takes its texture's size at the tile's top-left corner.
        /// </summary>
        private void AddItem(int index, int x, int y, string itemDataString)
        {
            string[] itemDataStrings = itemDataString.Split(new char[] { ',' });

            // "uniqueID, item_unique_ID, texture"
            string itemName = "item_" + index + "_" + itemDataStrings[0].Trim();

            Item item = new Item(itemName, CMAObjectTypes.Item);
            item.uniqueID = itemDataStrings[1].Trim();

            Texture2D texture = gameplay.gameEngine.Content.Load<Texture2D>("textures/items/" + itemDataStrings[2].Trim());
            item.texture = texture;

            Rectangle rect = new Rectangle(x * TileEngine.TileWidth, y * TileEngine.TileHeight, texture.Width, texture.Height);
            item.SetPosition(rect.X, rect.Y);
            item.SetSize(rect.Width, rect.Height);

            AddGameObject(item);
        }

        /// <summary>
        /// Samples random spawn tiles until one passes IsLocationAvailable. After 102 samples in
        /// all it gives up and returns (-1, -1), so callers must test for that value.
        /// </summary>
        private Point GetRandomLocationSafe()
        {
            Point location = roomMap.GetRandomSpawnLocation();

            int tries = 0;

            while (!IsLocationAvailable(location))
            {
                if (tries > 100)
                {
                    location = new Point(-1, -1);
                    break;
                }

                location = roomMap.GetRandomSpawnLocation();
                tries++;
            }

            return location;
        }

        /// <summary>
        /// A tile is free when it is not a player start and its one-tile pixel rectangle hits
        /// nothing in the map collision test. It checks Gameplay.MaxPlayers start entries, so
        /// roomMap.playerStart needs that many.
        /// </summary>
        private bool IsLocationAvailable(Point location)
        {
            Rectangle rect = new Rectangle(location.X * TileEngine.TileWidth, location.Y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight);

            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                if (location == roomMap.playerStart[loop])
                {
                    return false;
                }
            }

            if (collisionMgr.IsCollidingWithMap(rect))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the first of the four neighbour tiles, in spawnLocations order,
        /// whose rectangle is clear of map collision; that rectangle is the spawner's rect moved by
        /// the offset. Returns -1 when all four are blocked.
        /// </summary>
        private int GetSpawnLocation(Spawner spawnerObject)
        {
            Rectangle testRect = new Rectangle(0, 0, TileEngine.TileWidth, TileEngine.TileHeight);

            for (int loop = 0; loop < spawnLocations.Length; loop++)
            {
                testRect = spawnerObject.rect;
                testRect.X += (int)spawnLocations[loop].X;
                testRect.Y += (int)spawnLocations[loop].Y;

                if (!collisionMgr.IsCollidingWithMap(testRect))
                {
                    return loop;
                }
            }

            return -1;
        }

        /// <summary>
        /// Spawns one drone beside a spawner after these checks in order: the game mode must allow
        /// it, the enemy list must be under MaxSpawnedEnemies, and this frame's attempt and spawn
        /// counts must be within their limits. A refused spawn raises spawnDelay by 1 at the enemy
        /// cap and by the spawner count otherwise, so with 10 spawners a throttled spawner gets 10
        /// added. A successful spawn raises it by 1 and notifies the game mode.
        /// </summary>
        public bool SpawnEnemy(Spawner spawnerObject)
        {
            if (!currentGameMode.CanSpawnEnemy())
            {
                return false;
            }

            int numSpawners = gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;

            // avoid over spawning
            if (gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count >= MaxSpawnedEnemies)
            {
                spawnerObject.spawnDelay++;
                return false;
            }

            // Both tests are strictly greater-than, so 17 attempts pass in one frame before the
            // 18th is refused. The attempt is counted before the location search, whether or not a
            // drone results.
            if (spawnAttempsThisFrame > MaxSpawnAttemptsPerFrame)
            {
                spawnerObject.spawnDelay += numSpawners;
                return false;
            }

            if (enemySpawnsThisFrame > MaxSpawnsPerFrame)
            {
                spawnerObject.spawnDelay += numSpawners;
                return false;
            }

            spawnAttempsThisFrame++;

            int spawnLocation = GetSpawnLocation(spawnerObject);
            if (spawnLocation == -1)
            {
                spawnerObject.spawnDelay += numSpawners;
                return false;
            }

            // The drone starts one tile away from the spawner's position, in the chosen direction.
            Vector2 spawnLocationOffset = spawnLocations[spawnLocation];
            spawnLocationOffset += spawnerObject.position;

            Enemy monster = InitMonster(spawnerObject.spawnType, spawnLocationOffset);

            if (monster == null)
            {
                spawnerObject.spawnDelay += numSpawners;
                return false;
            }

            enemySpawnsThisFrame++;
            spawnerObject.spawnDelay++;
            AddGameObject(monster);

            currentGameMode.SpawnEnemy();

            return true;
        }

        /// <summary>
        /// Stress-test drones skip SpawnEnemy's per-frame and enemy-count limits and do not notify
        /// the game mode. A tile that is a player start or blocked is simply skipped.
        /// </summary>
        private void SpawnMonsterStressTest(int x, int y)
        {
            Point location = new Point(x, y);

            if (!IsLocationAvailable(location))
            {
                return;
            }

            Vector2 spawnLocation = new Vector2(x * TileEngine.TileWidth, y * TileEngine.TileHeight);

            Enemy monster = InitMonster(0, spawnLocation);

            if (monster == null)
            {
                return;
            }

            AddGameObject(monster);
        }

        /// <summary>
        /// Map-layer drones follow the same rules as the stress test: no per-frame limits and no
        /// game mode notice. Unavailable tiles are skipped.
        /// </summary>
        private void SpawnMonster(int x, int y, int type)
        {
            Point location = new Point(x, y);

            if (!IsLocationAvailable(location))
            {
                return;
            }

            Vector2 spawnLocation = new Vector2(x * TileEngine.TileWidth, y * TileEngine.TileHeight);

            Enemy monster = InitMonster(type, spawnLocation);

            if (monster == null)
            {
                return;
            }

            AddGameObject(monster);
        }

        /// <summary>
        /// Takes a drone from enemyPool and sets it up from the drone template at type. A negative
        /// type picks a template at random: with 5 templates, NextDouble 0.73 gives type 3. Returns
        /// null, before the spawn sound, when the pool has none. Health adds droneArmorBonus, and
        /// speeds scale by enemySpeedMod, so a move speed of 100 at difficulty 0 becomes 80.
        /// </summary>
        private Enemy InitMonster(int type, Vector2 spawnLocation)
        {
            if (type < 0)
            {
                type = (int)(GameData.droneTemplateMgr.droneTemplates.Length * GameData.random.NextDouble());
            }

            Enemy monster = (Enemy)enemyPool.GetObject();
            if (monster == null)
            {
                return null;
            }

            GameData.gameSounds.droneSpawn[type].bPlay = true;

            // Reset clears the pooled drone's previous state before the type is set and the
            // template values are copied onto it.
            monster.Reset();
            monster.SetMonsterType(type);

            DroneTemplate droneTemplate = GameData.droneTemplateMgr.droneTemplates[type];

            monster.attackRate = droneTemplate.attackRate;
            monster.baseDamage = droneTemplate.baseDamage;
            monster.hitPoints = droneTemplate.health + droneArmorBonus;
            monster.moveSpeed = droneTemplate.moveSpeed * enemySpeedMod;
            monster.turnSpeed = droneTemplate.turnSpeed * enemySpeedMod;
            monster.collisionMask = enemyCollisionMask;

            int droneSize = GameData.droneTemplateMgr.droneTemplates[type].size;

            monster.SetPosition(spawnLocation);
            // The rectangle is droneSize pixels square, and the model scale uses the same template
            // size.
            monster.transform3D.SetPositionZ(-4);
            monster.SetSize(new Point(droneSize, droneSize));
            monster.transform3D.SetScale(droneTemplate.size);

            monster.transform3D.SetRotationX(ViewControl.movingObjectAngle);

            return monster;
        }

        public void SetDroneArmorBonus(int value)
        {
            droneArmorBonus = value;
        }

        public void SetDroneAttackBonus(int value)
        {
            droneAttackBonus = value;
        }

        public void SetDroneSpeedBonus(float value)
        {
            droneSpeedBonus = value;
        }

        /// <summary>
        /// Takes a center point and places the 32-pixel square 16 pixels up and left of it. Crates
        /// are drawn at double scale. lifeTime starts at 0 for the expiry check in CheckPickups.
        /// Returns null when pickupPool gives nothing.
        /// </summary>
        private Pickup InitPickup(byte type, Vector2 spawnLocation)
        {
            string pickupName = "pickup_" + pickupIDCounter++;

            Pickup pickup = (Pickup)pickupPool.GetObject();
            if (pickup == null)
            {
                return null;
            }

            if (type == CMAPickupTypes.Crate)
            {
                pickup.transform3D.SetScale(2);
            }
            else
            {
                pickup.transform3D.SetScale(1);
            }

            pickup.pickupType = type;
            pickup.lifeTime = 0;

            int size = 32;

            pickup.SetPosition((int)(spawnLocation.X - (size / 2)), (int)(spawnLocation.Y - (size / 2)));
            pickup.SetSize(new Point(size, size));

            return pickup;
        }

        /// <summary>
        /// Points the drone at the nearest active player by the GetDistance2 measure. With no
        /// target, it takes the first active player and then switches to any nearer one. With a
        /// target, it switches only when a player is nearer than the stored targetDistance2, which
        /// this method does not recompute for the current target.
        /// </summary>
        public void UpdateTarget(Enemy monster)
        {
            Level level = GameObject.gameplay.level;
            List<GameObject> players = level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;

            for (int loop = 0; loop < players.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)players[loop];

                if (!player.bActive)
                {
                    continue;
                }

                float distanceToPlayer = GetDistance2(monster, player);

                if (monster.target == null)
                {
                    monster.target = player;
                    monster.targetDistance2 = distanceToPlayer;
                }
                else if (distanceToPlayer < monster.targetDistance2)
                {
                    monster.target = player;
                    monster.targetDistance2 = distanceToPlayer;
                }
            }
        }

        /// <summary>
        /// On each call, every active player whose lastFireTime exceeds 30 takes 1 damage, credited
        /// to itself.
        /// </summary>
        public void ProcessPlayerIdle()
        {
            Level level = GameObject.gameplay.level;
            List<GameObject> players = level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;

            for (int loop = 0; loop < players.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)players[loop];

                if (!player.bActive)
                {
                    continue;
                }

                if (player.lastFireTime > 30.0f)
                {
                    player.TakeDamage(1, player);
                }
            }
        }

        /// <summary>
        /// Moves players, then enemies, through the collision manager. As soon as a stopping
        /// collision is flagged it returns, leaving the rest unmoved this frame; that flag pair is
        /// what Update's early branch checks.
        /// </summary>
        protected override void ProcessObjectMovement()
        {
            List<GameObject> players = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;

            // process player collision
            for (int loop = 0; loop < players.Count; loop++)
            {
                collisionMgr.ProcessObjectMovement(players[loop]);

                if (collisionMgr.bCollision && collisionMgr.bStopOnCollision)
                {
                    return;
                }
            }

            List<GameObject> enemies = gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects;

            // process enemy collision
            for (int loop = 0; loop < enemies.Count; loop++)
            {
                collisionMgr.ProcessObjectMovement(enemies[loop]);

                if (collisionMgr.bCollision && collisionMgr.bStopOnCollision)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the live player, enemy and spawner lists to an XML file in the working directory,
        /// creating or overwriting it. The file is named from the current local time, with hour and
        /// minute joined with no separator.
        /// </summary>
        public override void SaveCollisionCrash()
        {
            CrashCapture cc = new CrashCapture();

            cc.players = gameObjMgr[(int)CMAObjectTypes.Player].gameObjects;
            cc.enemies = gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects;
            cc.spawners = gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects;

            DateTime dateTime = System.DateTime.Now;
            String fName = "CMACrash_" +
                dateTime.Year + "_" + dateTime.Month + "_" + dateTime.Day + "_" + dateTime.Hour + dateTime.Minute + ".xml";

            System.IO.FileStream file = System.IO.File.Open(fName, System.IO.FileMode.Create);
            System.Xml.Serialization.XmlSerializer writer =
                new System.Xml.Serialization.XmlSerializer(typeof(CrashCapture));

            writer.Serialize(file, cc);
            file.Close();
        }

        /// <summary>
        /// Returns a new list of the items whose rectangles overlap the given one. Only items are
        /// searched.
        /// </summary>
        public List<GameObject> GetGameObjects(Rectangle collisionRect)
        {
            List<GameObject> gameObjects = new List<GameObject>();

            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Item].gameObjects.Count; loop++)
            {
                Item item = (Item)gameObjMgr[(int)CMAObjectTypes.Item].gameObjects[loop];
                if (item.rect.Intersects(collisionRect))
                {
                    gameObjects.Add(item);
                }
            }

            return gameObjects;
        }

        /// <summary>
        /// Searches from the end of the list, so the most recently added overlapping item wins, and
        /// returns null when none overlaps. The two methods after it follow the same rule for item
        /// holders and doors.
        /// </summary>
        public Item GetActionableItem(Rectangle actionRect)
        {
            Item foundItem = null;

            if (gameObjMgr[(int)CMAObjectTypes.Item].gameObjects.Count > 0)
            {
                for (int loop = gameObjMgr[(int)CMAObjectTypes.Item].gameObjects.Count - 1; loop >= 0; loop--)
                {
                    Item item = (Item)gameObjMgr[(int)CMAObjectTypes.Item].gameObjects[loop];
                    if (item.rect.Intersects(actionRect))
                    {
                        return item;
                    }
                }
            }

            return foundItem;
        }

        public ItemHolder GetActionableItemHolder(Rectangle actionRect)
        {
            ItemHolder foundItemHolder = null;

            if (gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects.Count > 0)
            {
                for (int loop = gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects.Count - 1; loop >= 0; loop--)
                {
                    ItemHolder itemHolder = (ItemHolder)gameObjMgr[(int)CMAObjectTypes.ItemHolder].gameObjects[loop];
                    if (itemHolder.rect.Intersects(actionRect))
                    {
                        return itemHolder;
                    }
                }
            }

            return foundItemHolder;
        }

        public Door GetActionableDoor(Rectangle actionRect)
        {
            Door foundDoor = null;

            if (gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count > 0)
            {
                for (int loop = gameObjMgr[(int)CMAObjectTypes.Door].gameObjects.Count - 1; loop >= 0; loop--)
                {
                    Door door = (Door)gameObjMgr[(int)CMAObjectTypes.Door].gameObjects[loop];
                    if (door.rect.Intersects(actionRect))
                    {
                        return door;
                    }
                }
            }

            return foundDoor;
        }

        /// <summary>
        /// Handles a player's death. It records the wave reached in Wave mode and banks any running
        /// streak. It queues the player in deadPlayers and drops it from beaconPlayers and its team
        /// count. Every drone that targeted the player is sent to choose again. The team count
        /// feeds CheckEndGame's versus rule.
        /// </summary>
        public void PlayerDead(PlayerMouse player)
        {
            // The mode is read from the saved settings, not from currentGameMode, so a training
            // session follows the saved mode value here.
            if ((int)(GameData.saveGameContainer.saveGameData.arenaGameConfig.mode) == (int)EGameMode.Wave)
            {
                player.maxWave = waveGameMode.GetCurrentWave();
            }

            if (player.killingStreak > 0)
            {
                ScoreKillingStreak(player);
            }

            deadPlayers.gameObjects.Add(player);

            if (player.scoreCard.playerEquip.equipment[(int)EEquipment.Beacon] == 1)
            {
                beaconPlayers.Remove(player);
            }

            teamMembers[player.scoreCard.team]--;

            List<GameObject> enemies = gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects;
            for (int loop = 0; loop < enemies.Count; loop++)
            {
                Enemy monster = (Enemy)enemies[loop];

                if (monster.target == player)
                {
                    // The target is cleared first, so the drone no longer refers to the dead
                    // player even if UpdateTarget finds no one.
                    monster.target = null;
                    monster.UpdateTarget();
                }
            }

            if (!GameData.audioManager.bBypass)
            {
                GameData.gameSounds.mouseDeath.bPlay = true;
                GameData.audioManager.voiceEvents.playerDead.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// Tries up to attempts random spawn tiles and places one spawner on the first tile clear
        /// of map collision, passing pixel coordinates to the two-argument AddSpawner. Zero
        /// attempts, or all tiles blocked, add nothing. Player start tiles are not excluded here.
        /// </summary>
        public void AddRandomSpawner(int attempts)
        {
            for (int loop = 0; loop < attempts; loop++)
            {
                Point randomSpawnLocation = roomMap.GetRandomSpawnLocation();

                Rectangle spawnLocation =
                    new Rectangle(randomSpawnLocation.X * TileEngine.TileWidth, randomSpawnLocation.Y * TileEngine.TileHeight, TileEngine.TileWidth, TileEngine.TileHeight);

                if (collisionMgr.IsCollidingWithMap(spawnLocation))
                {
                    continue;
                }

                AddSpawner(spawnLocation.X, spawnLocation.Y);
                break;
            }
        }

        /// <summary>
        /// Spawners stay in the list and keep their state; only bActive changes, and TurnOnSpawners
        /// sets it back.
        /// </summary>
        public void TurnOffSpawners()
        {
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count; loop++)
            {
                Spawner spawner = (Spawner)gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects[loop];
                spawner.bActive = false;
            }
        }

        public void TurnOnSpawners()
        {
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count; loop++)
            {
                Spawner spawner = (Spawner)gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects[loop];
                spawner.bActive = true;
            }
        }

        /// <summary>
        /// Same drain pattern as RemoveRandomObstacles: element 0 is removed until the Spawner list
        /// is empty, and each spawner goes back to spawnerPool.
        /// </summary>
        public void RemoveAllSpawners()
        {
            while (gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count > 0)
            {
                Spawner spawner = (Spawner)gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects[0];
                RemoveGameObject(spawner);
                spawnerPool.ReleaseObject(spawner);
            }
        }

        /// <summary>
        /// Drops one random pickup centered on pixel (x, y), unless MaxPickups pickups already lie
        /// on the floor. Ammo plays the ammo sound, and every other type plays the health sound.
        /// </summary>
        public void AddRandomPickup(int x, int y)
        {
            if (gameObjMgr[(int)CMAObjectTypes.Pickup].gameObjects.Count >= CMALevel.MaxPickups)
            {
                return;
            }

            byte pickupType = GetRandomPickupType(GameData.shortcuts.difficultyInt);

            Pickup pickup = InitPickup(pickupType, new Vector2(x, y));

            if (pickup != null)
            {
                if (pickupType == CMAPickupTypes.Ammo)
                {
                    GameData.gameSounds.ammoDrop.bPlay = true;
                } 
                else
                {
                    GameData.gameSounds.healthDrop.bPlay = true;
                }

                AddGameObject(pickup);
            }
        }

        /// <summary>
        /// Uniform over 0 to NumTypes - 1.
        /// </summary>
        public byte GetRandomPickupType(int difficulty)
        {
            return (byte)GameData.random.Next((int)CMAPickupTypes.NumTypes);
        }

        /// <summary>
        /// Before destroyed objects are handled, any player with a running streak whose last kill
        /// was more than killingStreakTimeout seconds ago has the streak banked.
        /// </summary>
        public override void ProcessDestroyedObjects()
        {
            for (int loop = 0; loop < gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count; loop++)
            {
                PlayerMouse player = (PlayerMouse)gameObjMgr[(int)CMAObjectTypes.Player].gameObjects[loop];

                if (player.timeSinceLastKill > killingStreakTimeout && player.killingStreak > 0)
                {
                    ScoreKillingStreak(player);
                }
            }

            base.ProcessDestroyedObjects();
        }

        /// <summary>
        /// When an enemy is destroyed, its last attacker, cast to PlayerMouse, gains one streak
        /// kill and has its kill timer zeroed, so an enemy's lastAttacker must be a player. The
        /// base method then destroys the object.
        /// </summary>
        public override void DestoryGameObject(GameObject gameObject)
        {
            if (gameObject.type == CMAObjectTypes.Enemy)
            {
                if (gameObject.lastAttacker != null)
                {
                    PlayerMouse player = (PlayerMouse)gameObject.lastAttacker;
                    player.killingStreak++;
                    player.timeSinceLastKill = 0.0f;
                }
            }

            base.DestoryGameObject(gameObject);
        }

        /// <summary>
        /// Streak score grows with the square of the streak: a 4-kill streak gives 4 x 4 x 10 =
        /// 160, shown as "+160" for twice killingStreakTimeout. The score also goes to CheckEMP,
        /// the best streak is updated, and the streak resets to 0.
        /// </summary>
        public void ScoreKillingStreak(PlayerMouse player)
        {
            int killStreak = player.killingStreak;
            int score = killStreak * killStreak * 10;

            player.AddToScore(score);

            player.CheckEMP(score);

            if (player.killingStreak > player.maxKillingStreak)
            {
                player.maxKillingStreak = player.killingStreak;
            }

            player.killingStreak = 0;

            String message = "+" + score;

            GameData.overlayRenderer.SetPlayerInfoMessage(player.index, message, killingStreakTimeout * 2, true);
        }

        /// <summary>
        /// First end stage. After gameEndTransitionTimeout seconds, it switches to the delay stage
        /// and plays the game-over voice unless audio is bypassed. The timer is not cleared here;
        /// Reset zeroes both timers.
        /// </summary>
        public void UpdateGameEndTransition(float timeSeconds)
        {
            gameEndTransitionTime += timeSeconds;

            if (gameEndTransitionTime > gameEndTransitionTimeout)
            {
                bGameEndTransition = false;

                bGameEndDelay = true;
                
                if (!GameData.audioManager.bBypass)
                {
                    GameData.audioManager.voiceEvents.gameOver.Play(GameData.audioManager.soundVolume, 0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// Second stage: after gameEndDelayTimeout seconds it picks the next screen and sets
        /// bGameEnded.
        /// </summary>
        public void UpdateGameEndDelay(float timeSeconds)
        {
            gameEndDelayTime += timeSeconds;

            if (gameEndDelayTime > gameEndDelayTimeout)
            {
                bGameEndDelay = false;

                // A player who has finished training goes to the game-over screen; otherwise the
                // game goes to the main quick menu. Both branches set bGameEnded, which makes
                // Update return before gameplay from then on.
                if (GameData.saveGameContainer.saveGameData.bTrainingCompleted)
                {
                    gameplay.gameEngine.screenSystem.ShowScreen(CMAScreens.GameOverScreen);
                    gameplay.gameEngine.screenSystem.ShowScreenHack(null);
                    gameplay.bGameEnded = true;
                }
                else
                {
                    gameplay.gameEngine.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
                    gameplay.gameEngine.screenSystem.ShowScreenHack(null);
                    gameplay.bGameEnded = true;
                }
            }
        }
        
        /// <summary>
        /// Stops vibration on every player slot, active or not.
        /// </summary>
        public override void CollisionCrash()
        {
            for (int loop = 0; loop < Gameplay.MaxPlayers; loop++)
            {
                PlayerMouse player = arenaGameScreen.players[loop];
                player.vibration.Reset();
            }
        }

        /// <summary>
        /// Hits every object linked into the collision cells around the player whose mask shares a
        /// bit with the player's firingMask and whose rectangle overlaps the player's rectangle
        /// grown by 2 pixels on each side. Cells are walked through their head and next links. The
        /// player's own team bit is outside firingMask, so the player and its teammates are left
        /// alone.
        /// </summary>
        public void PerformTailSpinAttack(PlayerMouse player, int damage)
        {
            Rectangle playerRect = player.rect;
            Rectangle collisionRect = collisionMgr.GetCollisionTestRectangle(playerRect);

            // The inflate happens after the cell range is taken, so the grid search uses the
            // original rectangle.
            playerRect.Inflate(2, 2);

            int left = collisionRect.X;
            int right = collisionRect.X + collisionRect.Width;
            int top = collisionRect.Y;
            int bottom = collisionRect.Y + collisionRect.Height;
            Point mapSize = collisionMgr.GetMapSize();

            for (int loopY = top; loopY < bottom; loopY++)
            {
                for (int loopX = left; loopX < right; loopX++)
                {
                    TileMapCollisionCell cell = collisionMgr.GetCell(loopX, loopY);

                    for (GameObject collide = cell.head; collide != null; collide = collide.next)
                    {
                        // A zero AND means the object shares no bit with what this player may hit,
                        // such as its own team.
                        if ((collide.collisionMask & player.firingMask) == 0)
                        {
                            continue;
                        }

                        if (playerRect.Intersects(collide.rect))
                        {
                            collide.TakeDamage(damage, player);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EMP blast. The cell range comes from GetCollisionTestRectangle with a margin of 4 x
        /// sizeMod, and a pixel rectangle spanning the same number of tiles is centered on the
        /// player and stored for the overlay. Every damagable, non-player object in range with a
        /// matching mask bit takes damage equal to its current hit points.
        /// </summary>
        public void PerformEMPAttack(PlayerMouse player, int sizeMod)
        {
            Rectangle playerRect = player.rect;
            Rectangle collisionRect = collisionMgr.GetCollisionTestRectangle(playerRect, 2 * 2 * sizeMod);
            
            Rectangle explodeRect = collisionRect;

            // The cell-unit width and height become pixels, so a rectangle 5 cells wide becomes 5
            // x TileWidth pixels. It is then re-centred on the player's center rather than on the
            // cell grid.
            explodeRect.Width = explodeRect.Width * TileEngine.TileWidth;
            explodeRect.Height = explodeRect.Height * TileEngine.TileHeight;

            Point center = player.rect.Center;
            explodeRect.X = center.X - (explodeRect.Width / 2);
            explodeRect.Y = center.Y - (explodeRect.Height / 2);

            GameData.overlayRenderer.lastGrenadeRect = explodeRect;

            int left = collisionRect.X;
            int right = collisionRect.X + collisionRect.Width;
            int top = collisionRect.Y;
            int bottom = collisionRect.Y + collisionRect.Height;
            Point mapSize = collisionMgr.GetMapSize();

            for (int loopY = top; loopY < bottom; loopY++)
            {
                for (int loopX = left; loopX < right; loopX++)
                {
                    TileMapCollisionCell cell = collisionMgr.GetCell(loopX, loopY);

                    for (GameObject collide = cell.head; collide != null; collide = collide.next)
                    {
                        if ((collide.collisionMask & player.firingMask) == 0)
                        {
                            continue;
                        }

                        // Players are skipped outright, whatever their team.
                        if (collide.type == CMAObjectTypes.Player)
                        {
                            continue;
                        }

                        if (!explodeRect.Intersects(collide.rect))
                        {
                            continue;
                        }

                        if (!collide.bDamagable)
                        {
                            continue;
                        }

                        int damage = collide.hitPoints;
                        collide.TakeDamage(damage, player);
                    }
                }
            }
        }
    }
}
