/*
 * Fixed-size pool of bullets with per-type bookkeeping. Every Bullet object is made up front and
 * handed out from a queue of free ones. AddBullet takes one if any remain. BulletSystem.Update
 * moves each active bullet and returns expired ones to the queue after calling that type's
 * lifetime delegate. Each bullet type has a BulletTracker holding a live count and the collision
 * and lifetime callbacks, and a bullet's type byte indexes that tracker array.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace ObmeDor.Engine
{
    public static class BulletTypes {
        public static byte Normal = 0;
        public static byte RocketSmall = 1;
        public static byte RocketLarge = 2;
        public static byte Flame = 3;
        public static byte HeavyFlame = 4;

        public static int NumTypes = 5;
    }
    public class BulletTracker {
        /// <summary>
        /// Bullets of this type added minus those expired; Clear sets it to zero.
        /// </summary>
        public int counter;
        public BulletCollision bulletCollisionDelegate;
        public BulletLifetime bulletLifetimeDelegate;

        public delegate void BulletCollision(Bullet bullet, GameObject collisionObject2D);
        public delegate void BulletLifetime(Bullet bullet);

        public BulletTracker() {

        }
        public void SetBulletDelegates(BulletCollision bc, BulletLifetime bl) {
            bulletCollisionDelegate = bc;
            bulletLifetimeDelegate = bl;
        }

        public void Clear() {
            counter = 0;
        }
    }

    public class BulletSystem
    {
        private Texture2D texture;
        private Vector2 origin;

        public Bullet[] bullets;
        public Queue<Bullet> freeBullets;

        private int maxBullets = 100;

        public BulletTracker[] bulletTracker;

        public BulletSystem() {
            Initialize();
        }
        public BulletSystem(int newMaxBullets) {
            maxBullets = newMaxBullets;
            Initialize();
        }
        /// <summary>
        /// Any bullet not in the free queue counts as active, so this relies on each deactivated
        /// bullet being enqueued once.
        /// </summary>
        public int GetActiveCount() {
            return maxBullets - freeBullets.Count;
        }
        public int FreeBulletCount {
            get { return freeBullets.Count; }
        }
        //Pool containing all possible bullet objects.
        public void Initialize()
        {
            bulletTracker = new BulletTracker[BulletTypes.NumTypes];
            for (int i = 0; i < BulletTypes.NumTypes; ++i) {
                bulletTracker[i] = new BulletTracker();
            }

            bullets = new Bullet[maxBullets];
            freeBullets = new Queue<Bullet>(maxBullets);
            for (int i = 0; i < bullets.Length; ++i) {
                bullets[i] = new Bullet();
                freeBullets.Enqueue(bullets[i]);
            }
        }

        public void SetTexture(Texture2D tex) {
            texture = tex;
            // Centre of the texture, using integer division: a 15 by 15 texture gives (7, 7).
            origin = new Vector2(tex.Width / 2, tex.Height / 2);
        }

        /// <summary>
        /// Returns every active bullet to the free queue and zeroes every type counter; inactive
        /// bullets are already queued and are skipped.
        /// </summary>
        public void Clear() {
            int maxBullets = bullets.GetLength(0);
            Bullet b = null;
            for (int i = 0; i < maxBullets; ++i) {
                b = bullets[i];
                if (b.bActive) {
                    b.bActive = false;
                    freeBullets.Enqueue(b);
                }
            }
            for (int i = 0; i < bulletTracker.Length; ++i) {
                bulletTracker[i].Clear();
            }
        }
        //Create a bullet at where moving with velocity dir and max lifetime maxLifeTime
        public void AddBullet(byte type, Vector2 where, Vector2 dir, float maxLifeTime, byte size, GameObject attacker, byte firingMask, int damage, float zPos)
        {
            // When the pool is exhausted, the request is dropped silently and no tracker count
            // changes.
            if(freeBullets.Count > 0)
            {

                Bullet b = freeBullets.Dequeue();
                InitializeBullet(b, where, dir);
                b.maxLifeTime = maxLifeTime;
                b.size = size;
                b.attacker = attacker;
                b.type = type;
                // type indexes the tracker array, so it must be below BulletTypes.NumTypes.
                bulletTracker[type].counter++;
                b.collisionMask = firingMask;
                b.damage = damage;
                b.Z = zPos;
            }
        }
        protected virtual void InitializeBullet(Bullet b, Vector2 where, Vector2 dir) {
                b.bActive = true;
                b.position = where;
                b.velocity = dir;
                b.lifeTime = 0f;
        }
        //Update all active bullets.  If a bullet outlives its max lifetime, remove it
        public void Update(float totalSeconds)
        {
            int maxBullets = bullets.GetLength(0);
            Bullet b = null;
            for (int i = 0; i < maxBullets; ++i)
            {
                b = bullets[i];
                if (b.bActive)
                {  
                    b.Update(totalSeconds);
                    // Expiry is checked after moving and is strict: with maxLifeTime 1 and 0.5 s
                    // steps, lifeTime reaches 1.0 on the second step and the bullet expires on the
                    // third, at 1.5.
                    if (b.lifeTime > b.maxLifeTime)
                    {
                        // The lifetime delegate runs while the bullet is still active and at its
                        // final position; the bullet is freed only afterwards.
                        if (bulletTracker[b.type].bulletLifetimeDelegate != null) {
                            bulletTracker[b.type].bulletLifetimeDelegate(b);
                        }

                        b.bActive = false;
                        bulletTracker[b.type].counter--;
                        freeBullets.Enqueue(b);
                    }
                }
            }
        }
    }

    public class Bullet
    {
        public bool bActive;
        public byte type;
        public byte size;

        public float orientation;
        public Vector2 position;
        public Vector2 velocity;
        public Vector2 distance;
        public float Z;
        public float lifeTime;
        public float maxLifeTime;

        public GameObject attacker;
        public int damage;

        public byte collisionMask;

        public void Update(float dt) {
            Vector2 distance = velocity * dt;
            position += distance;
            // distance keeps the total vector travelled, while the local of the same name is this
            // step's movement.
            this.distance += distance;
            this.lifeTime += dt;
        }
    }
}
