/*
 * Sets how many spawners and enemies a CMA level may hold, how often spawners appear and which
 * drone type is picked. The abstract base keeps the shared limits, a pool for drawing spawn types
 * without repeats, and a flag that PostUpdate turns into a single survivor-award check.
 * EndlessGameMode recomputes the limits whenever the elapsed whole minute changes, then adds a
 * random spawner each time spawnerTimer passes spawnRate while the level is below the spawner
 * limit. The level reads the public limits and the CanSpawn checks, and PostUpdate acts on the
 * flag that Update sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

using ObmeDor.CMA.GameObjects;




namespace ObmeDor.CMA
{
    public abstract class CMAGameMode
    {
        protected CMALevel level;

        protected int difficulty;
        protected int numPlayers;
        /// <summary>
        /// Divisor in GetRandomSpawnType, so a subclass must set it to a nonzero value before that
        /// call; EndlessGameMode uses 5.
        /// </summary>
        protected int randomInterval;
        public int maxSpawners;
        public int maxEnemies;
        public int spawnType;
        public float resetTime;
        public float spawnRate;

        //keep track of when spawners can be spawned
        public float spawnerTimer;

        //used to randomly trigger which type of spawner type will appear
        int[] spawnRandom;
        /// <summary>
        /// Number of live entries at the front of spawnRandom; entries past it have already been
        /// drawn.
        /// </summary>
        int spawnRandomCount;

        protected bool bPerformAwardCheck;

        public abstract void Reset();
        public abstract void Update( float timeSeconds);
        public abstract void Draw( float timeSeconds);
        public abstract void DrawDebugData();

        public abstract bool CanSpawnEnemy();
        public abstract bool CanSpawnFactory();

        public abstract void SpawnEnemy();
        public abstract void SpawnFactory();

        public CMAGameMode(CMALevel level)
        {
            this.level = level;
            // One pool slot per drone type.
            spawnRandom = new int[(int)EDroneTypes.NumTypes];
            InitRandomSpawnType();
        }

        public void SetDifficulty(int num)
        {
            this.difficulty = num;
        }

        public void SetNumPlayers(int num)
        {
            this.numPlayers = num;
        }

        protected void InitRandomSpawnType()
        {
            spawnRandomCount = (int)EDroneTypes.NumTypes;

            for (int i = 0; i < spawnRandomCount; i++)
            {
                spawnRandom[i] = i;
            }

        }

        /// <summary>
        /// When interval is a multiple of randomInterval, the pool is refilled and -1 is returned
        /// instead of a type; otherwise a type is drawn without replacement. With randomInterval 5,
        /// minute 0 gives -1, minutes 1 to 4 give four distinct types, and minute 5 refills the
        /// pool and gives -1.
        /// </summary>
        protected int GetRandomSpawnType(int interval)
        {
            //every n intervals, reset pool
            if (interval % randomInterval == 0)
            {
                InitRandomSpawnType();
                return -1;
            }

            //get a random type
            int rNum = GameData.random.Next(spawnRandomCount);
            int rType = spawnRandom[rNum];

            // Example: with the pool [0,1,2,3] and rNum 1, type 1 is returned and the shift below
            // leaves [0,2,3] with a count of 3.
            spawnRandomCount--;
                        
            //move array down
            for (int i = rNum; i < spawnRandomCount; i++)
            {
                spawnRandom[i] = spawnRandom[i+1];
            }

            return rType;
        }

        public void PostUpdate()
        {
            // The flag is set by UpdateEndlessData, so the survivor awards are checked once per
            // minute change rather than every frame.
            if (bPerformAwardCheck)
            {
                GameData.saveGameContainer.saveGameData.gameAwardList.CheckSurvivorAwards();
                bPerformAwardCheck = false;
            }
        }
    }

    public class EndlessGameMode : CMAGameMode
    {
        float gameTime;
        int lastMinute;
        /// <summary>
        /// Makes the secret-award check run once after each Reset.
        /// </summary>
        bool bCheckedVIP;

        public EndlessGameMode(CMALevel level) : base(level)
        {
            randomInterval = 5;            
        }
        
        public override void Reset()
        {
            gameTime = 0f;
            // -1 differs from minute 0, so the first Update always computes the limits.
            lastMinute = -1;
            bCheckedVIP = false;
            
        }

        private void UpdateEndlessData()
        {
            int minute = (int)(gameTime / 60f);

            // At difficulty 0 a spawner can be added every 2 s, at 1 every 1.5 s, and at 2 every 1
            // s.
            spawnRate = 2f - 0.5f * difficulty;

            resetTime = 3.0f - 1.0f * difficulty;
            // The limits grow in steps every five minutes: at minute 7 with 2 players, maxSpawners
            // = (1 + 1) * 4 * 2 = 16, and at difficulty 1, maxEnemies = 2 * 10 * 2 = 40.
            maxSpawners = ((minute / 5) + 1) * 4 * numPlayers;
            maxEnemies = ((minute / 5) + 1) * 10 * (difficulty + 1);


            // Returns -1 on multiples of five minutes, including minute 0.
            spawnType = GetRandomSpawnType(minute);

            lastMinute = minute;
            bPerformAwardCheck = true;
           
        }

        private void CheckVIP()
        {
            GameData.saveGameContainer.saveGameData.gameAwardList.CheckSecretAwards();
            bCheckedVIP = true;
        }

        public override void Update(float timeSeconds)
        {

            

            if (bCheckedVIP == false)
            {
                CheckVIP();
            }

            //check to refresh data
            gameTime += timeSeconds;
            int minute = (int) (gameTime / 60f) ;

            // Recomputes at most once per minute boundary, before the spawners update in the same
            // frame.
            if (minute != lastMinute)
            {
                UpdateEndlessData();
            }
            

            


            UpdateSpawners(timeSeconds);



        }

        public void UpdateSpawners(float timeSeconds)
        {
            //number of spawners will be updated later
            if (maxEnemies == 0)
            {
                return;
            }

            //if at max spawners, then it can't spawn anymore
            if (level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count == maxSpawners)
            {
                return;
            }

            spawnerTimer += timeSeconds;

            if (spawnerTimer > spawnRate)
            {
               // Subtracting keeps the overshoot: with a rate of 2 and a timer of 2.1, one spawner
               // is added and 0.1 carries over.
               spawnerTimer -= spawnRate;

                if (CanSpawnFactory() == true)
                {
                    level.AddRandomSpawner(1);
                }
            }

        }

        public override bool CanSpawnEnemy()
        {
            if (level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count < maxEnemies)
            {
                return true;
            }

            return false;
        }

        public override bool CanSpawnFactory()
        {
            if (level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count < maxSpawners)
            {
                return true;
            }

            return false;
            

            
        }

        public override void SpawnEnemy()
        {
            
        }

        public override void SpawnFactory()
        {   
        }

        public override void Draw(float timeSeconds)
        {


           
            return;
            
        }

        public override void DrawDebugData()
        {
            Vector2 pos = new Vector2(0f, 0f);
            Color color = Color.White;
            

            int numSpawners = level.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;
            int numEnemy = level.gameObjMgr[(int)CMAObjectTypes.Enemy].gameObjects.Count;
            PlayerMouse playerMouse = null;
           

            if (level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects.Count > 0)
            {
                // The debug readout uses only the first player object, cast to PlayerMouse.
                playerMouse = (PlayerMouse)level.gameObjMgr[(int)CMAObjectTypes.Player].gameObjects[0];
                
            }

                      

            GameData.game.spriteBatch.Begin();
            
                // Lines are stacked 20 pixels apart, with a 40-pixel gap before the player stats.
                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "LASTMINUTE: " + lastMinute, pos, color);
                pos.Y += 20;

                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "SPAWNERS: " + numSpawners + "/" + maxSpawners, pos, color);
                pos.Y += 20;

                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "SPAWN TYPE: " + spawnType, pos, color);
                pos.Y += 20;

                GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "ENEMIES: " + numEnemy + "/" + maxEnemies, pos, color);

                if (playerMouse != null)
                {
                    pos.Y += 40;
                    GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "KILLING STREAK: " + playerMouse.killingStreak, pos, color);
                    pos.Y += 20;
                    GameData.game.spriteBatch.DrawString(TransitionScreen.defaultFont, "TIME SINCE LAST KILL: " + playerMouse.timeSinceLastKill, pos, color);
                }

                


            GameData.game.spriteBatch.End();
            

            


        }


        

        
    }
}
