/*
 * A spawner object that, while bActive is set, adds each frame's elapsed time to respawnTimer and,
 * once it passes respawnRate, asks the level to spawn an enemy. After a successful spawn,
 * spawnDelay makes it skip that many later intervals. Damage shows small debris and an impact
 * sound while hit points remain. Destruction shows a larger explosion, drops a random pickup at
 * the spawner's origin and returns the object to the level's spawner pool.
 */
using Microsoft.Xna.Framework;
using ObmeDor.Engine;
using ObmeDor.CMA;

namespace ObmeDor.CMA.GameObjects
{
    public class Spawner : GameObject
    {
        public bool bActive;
        public float respawnTimer;
        public float respawnRate;
        public int spawnType;

        public int pickupDropChance;
        public int pickupDropType;
        public int spawnDelay;

        public Spawner(string name, byte type)
            : base(name, type)
        {            
            transform3D = new GameObjectTransform3D(this);
            bActive = true;
        }

        public override void Update(float totalSeconds)
        {
            base.Update(totalSeconds);
            if (bActive)
            {
                // The timer keeps the overshoot instead of resetting. With respawnRate 2 and
                // respawnTimer 2.1, the timer drops to 0.1, and at most one interval is consumed
                // per frame.
                respawnTimer += totalSeconds;
                if (respawnTimer > respawnRate)
                {
                    respawnTimer -= respawnRate;
                    CMALevel cmaLevel = (CMALevel)GameObject.gameplay.level;
                    if (spawnDelay == 0)
                    {
                        if (cmaLevel.SpawnEnemy(this))
                        {
                            // The delay is the smaller of the spawner count and
                            // enemySpawnsThisFrame. For example, 5 spawners and
                            // enemySpawnsThisFrame 3 give spawnDelay 3, so the next three
                            // intervals only count down before this spawner tries again.
                            int count = cmaLevel.gameObjMgr[(int)CMAObjectTypes.Spawner].gameObjects.Count;
                            if (count < cmaLevel.enemySpawnsThisFrame)
                            {
                                spawnDelay = count;
                            }
                            else
                            {
                                spawnDelay = cmaLevel.enemySpawnsThisFrame;
                            }
                        }
                    }
                    else
                    {
                        --spawnDelay;
                    }
                }
            }
        }

        public override void TakeDamage(int amount, GameObject attacker)
        {
            // The hit effects play only while hit points are still positive, and they are checked
            // before base.TakeDamage applies the damage.
            if (hitPoints > 0)
            {
                GameData.orthoRenderer.AddDebrisExplosion(rect, 5, 10);
                GameData.gameSounds.factoryImpactSound.bPlay = true;
            }
            base.TakeDamage(amount, attacker);
        }

        public override void Destroy()
        {
            base.Destroy();
            GameData.orthoRenderer.AddDebrisExplosion(rect, 20, 40);
            GameData.gameSounds.factoryExplosion.bPlay = true;
            CMALevel cmaLevel = (CMALevel)GameObject.gameplay.level;
            // The pickup is placed at rect position plus origin, truncated to whole pixels.
            cmaLevel.AddRandomPickup((int)(rect.X + origin.X), (int)(rect.Y + origin.Y));
            cmaLevel.spawnerPool.ReleaseObject(this);
        }
    }
}
