/*
 * Holds all runtime state of one level: bullet and fire pools, per-type object managers, a
 * collision grid, camera, events and the room map. Update advances time, bullets and objects, then
 * runs movement. If movement reports a stopping collision it returns; otherwise it resolves fire
 * and bullet hits through each bullet type's delegate and removes damagable objects whose hit
 * points reached zero. Objects enter and leave through AddGameObject and RemoveGameObject, which
 * also keep solid objects linked into the collision grid.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

using ObmeDor.Core;
using ObmeDor.CMA.GameObjects;
using ObmeDor.CMA;

namespace ObmeDor.Engine
{
    public class Level : LevelCore
    {
        /// <summary>
        /// Both statics are read by the constructor to size the bullet pools and manager array, so
        /// they must be set before any Level is built.
        /// </summary>
        public static int globalMaxBullets; // Set this up at the start of a new game
        public static int globalObjectTypes; // Set this up at the start of a new game

        public Gameplay gameplay;

        public GameEventSystem gameEventSystem;

        public BulletSystem bulletSystem;
        /// <summary>
        /// Fire uses its own pool of the same size, so flames and ordinary bullets do not compete
        /// for slots.
        /// </summary>
        public BulletSystem fireSystem;

        /// <summary>
        /// Indexed by object type: AddGameObject and RemoveGameObject use the object's type byte as
        /// the array index.
        /// </summary>
        public GameObjectManager[] gameObjMgr;
        public GameObjectManager deadPlayers;

        // Map Information
        public LevelMap levelMap;
        public RoomMap roomMap;

        public TileMapCollisionManager collisionMgr;

        public Camera2D camera2D;

        // Time the level has been alive
        public float time;

        // Messages initiated in the level
        public DisplayMessage displayMessage;

        // Level-specific map crash debugging
        public bool bSaveCrash;
        public string loadCrashString;

        public Level()
        {
            roomMap = new RoomMap();
            collisionMgr = new TileMapCollisionManager();
            displayMessage = new DisplayMessage();

            bulletSystem = new BulletSystem(Level.globalMaxBullets);
            fireSystem = new BulletSystem(Level.globalMaxBullets);

            gameObjMgr = new GameObjectManager[Level.globalObjectTypes];

            for (int i = 0; i < Level.globalObjectTypes; ++i)
            {
                gameObjMgr[i] = new GameObjectManager();                
            }

            deadPlayers = new GameObjectManager();

            gameEventSystem = new GameEventSystem();

            camera2D = new Camera2D();
        }

        public virtual void Init()
        {
        }

        public virtual void Reset()
        {
            time = 0.0f;

            collisionMgr.Reset();
            // The tile size is reapplied on every reset, after the collision manager's own reset.
            collisionMgr.SetTileSize(TileEngine.TileWidth);

            for (int i = 0; i < gameObjMgr.GetLength(0); i++)
            {
                gameObjMgr[i].Clear();
            }

            deadPlayers.Clear();
        }

        public virtual void LoadLevel(string levelName)
        {
            levelMap = new LevelMap();
            levelMap.Load("Content/TileMap/Levels/" + levelName);
        }

        public virtual void LoadLevelRoom()
        {
            // The save's arena configuration selects which entry of the shared map data is loaded.
            string roomString = GameData.mapData[GameData.saveGameContainer.saveGameData.arenaGameConfig.map];
            // The room text is turned into bytes with the default encoding and wrapped in a memory
            // stream, so it can be read like a file.
            Stream stream = new MemoryStream(Encoding.Default.GetBytes(roomString));

            roomMap = RoomMap.FromStream(gameplay.gameEngine.Content, stream);
         }

        // Used to reset the level when looping
        public virtual void StressTestReset()
        {            
        }

        public virtual void LoadContent()
        {
        }

        // Do this in a Xbox friendly thread
        public virtual bool Load()
        {
            return true;
        }

        public virtual void TurnOffVibration()
        {
        }

        public virtual void Update(float totalSeconds)
        {
            time += totalSeconds;

            bulletSystem.Update(totalSeconds);
            fireSystem.Update(totalSeconds);

            for (int i = 0; i < gameObjMgr.Length; i++)
            {
                gameObjMgr[i].Update(totalSeconds);
            }

            // Movement runs after all objects have updated, so it uses this frame's move vectors.
            ProcessObjectMovement();

            // A stopping collision ends the frame early, so bullet hits and the removal of dead
            // objects wait for a later frame.
            if (collisionMgr.bCollision && collisionMgr.bStopOnCollision)
            {
                return;
            }

            // Fire is resolved before ordinary bullets each frame.
            ProcessBulletCollisions(fireSystem);
            ProcessBulletCollisions(bulletSystem);

            ProcessDestroyedObjects();
        }

        public virtual void Draw(float totalSeconds)
        {            
            roomMap.Draw(gameplay.gameEngine.spriteBatch, camera2D);
        }

        public void AddGameObject(GameObject gameObject)
        {
            gameObjMgr[(int)gameObject.type].gameObjects.Add(gameObject);

            // Only solid objects are linked into the collision grid, so bullet hits and rocket
            // splash never find non-solid objects.
            if (gameObject.bSolid == true)
            {
                collisionMgr.AddLink(gameObject);
            }
        }

        public void RemoveGameObject(GameObject gameObject)
        {
            gameObjMgr[(int)gameObject.type].gameObjects.Remove(gameObject);

            if (gameObject.bSolid == true)
            {
                collisionMgr.RemoveLink(gameObject);
            }
        }

        /// <summary>
        /// The distance is left squared; objects at (0,0) and (3,4) give 25. Compare it against a
        /// squared radius.
        /// </summary>
        public float GetDistance2(GameObject source, GameObject target)
        {
            return (source.position.X - target.position.X) * (source.position.X - target.position.X)
                 + (source.position.Y - target.position.Y) * (source.position.Y - target.position.Y);
        }

        // Implment this per game!
        protected virtual void ProcessObjectMovement()
        {
        }

        // Process bullet collisions
        protected void ProcessBulletCollisions(BulletSystem bs)
        {
            Rectangle testRectangle;
            Rectangle boundsBullet;

            bool bCollision = false;

            for (int b = 0; b < bs.bullets.Length; ++b)
            {
                Bullet testBullet = bs.bullets[b];

                if (testBullet.bActive == true)
                {
                    bCollision = false;

                    // The bullet's position is used as the top-left corner, and its box is twice
                    // its size on each side.
                    boundsBullet = new
                        Rectangle((int)testBullet.position.X,
                                  (int)testBullet.position.Y, testBullet.size*2, testBullet.size*2);

                    // The collision manager turns pixel bounds into a range of grid cells, with
                    // exclusive ends in the loops below.
                    testRectangle = collisionMgr.GetCollisionTestRectangle(boundsBullet);

                    int start_x = testRectangle.X;
                    int end_x = testRectangle.X + testRectangle.Width;

                    int start_y = testRectangle.Y;
                    int end_y = testRectangle.Y + testRectangle.Height;

                    int numColumns = collisionMgr.GetMapSize().X;

                    TileMapCollisionCell c;

                    GameObject testObject2D;

                    for (int y = start_y; y < end_y; ++y)
                    {
                        // Once a bullet has hit something, both cell loops stop, so each bullet
                        // hits at most one object per frame.
                        if (bCollision == true)
                            break;

                        for (int x = start_x; x < end_x; ++x)
                        {
                            if (bCollision == true)
                                break;

                            c = collisionMgr.GetCell(x, y);

                            for (testObject2D = c.head; testObject2D != null; testObject2D = testObject2D.next)
                            {
                                // A hit needs both an overlapping rectangle and at least one
                                // shared collision mask bit.
                                if (boundsBullet.Intersects(testObject2D.rect) == true && (testObject2D.collisionMask & testBullet.collisionMask) > 0)
                                {
                                    // The type's collision delegate runs while the bullet is still
                                    // active, before it is returned to the pool.
                                    bs.bulletTracker[(int)testBullet.type].bulletCollisionDelegate(testBullet, testObject2D);

                                    testBullet.bActive = false;

                                    // The per-type active count drops and the bullet is queued for
                                    // reuse by its pool.
                                    bs.bulletTracker[(int)testBullet.type].counter--;
                                    bs.freeBullets.Enqueue(testBullet);

                                    bCollision = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public virtual void ProcessDestroyedObjects()
        {
            // Check if objects are destroyed
            GameObject testObject2D = null;

            for (int t = 0; t < gameObjMgr.Length; ++t)
            {
                int numObjects = gameObjMgr[t].gameObjects.Count;

                for (int i = 0; i < numObjects; ++i)
                {
                    testObject2D = gameObjMgr[t].gameObjects[i];

                    // Objects that are not damagable are never removed here, whatever their hit
                    // points.
                    if (testObject2D.bDamagable == true && testObject2D.hitPoints <= 0)
                    {
                        DestoryGameObject(testObject2D);

                        // Removal shifts later items down one place, so the index and count both
                        // step back. With 5 objects and index 2 removed, index 2 is checked again
                        // and 4 objects remain.
                        --i;
                        --numObjects;
                    }
                }
            }
        }

        public virtual void DestoryGameObject(GameObject gameObject)
        {
            // The object leaves its manager and the collision grid before Destroy runs.
            RemoveGameObject(gameObject);
            gameObject.Destroy();
        }

        public void SendEvent(string eventName, string eventTarget)
        {
            // The event is posted to the event system; this call does not handle it.
            gameEventSystem.PostEvent(eventName, eventTarget);
        }

        public virtual void SaveCollisionCrash()
        {        
        }

        public virtual void CollisionCrash()
        {            
        }
    }
}
