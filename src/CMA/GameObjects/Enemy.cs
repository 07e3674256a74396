/*
 * Drives one enemy drone. Each frame it attacks a touching target; otherwise it steers toward the
 * nearest active player, or the nearest beacon player when any exist, with optional sideways
 * weaving, timed rushes and backing off when hit. SetMonsterType picks those behaviours from the
 * type number and must follow Reset, which clears them. When the enemy cannot move, it heads off
 * in a random direction for half a second before chasing again. Destroy plays effects and hands
 * the object back to the level's enemy pool, and the facing is either snapped to eight directions
 * or turned gradually, depending on ViewControl.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObmeDor.Engine;


namespace ObmeDor.CMA.GameObjects
{
    public class Enemy : GameObject
    {
        /// <summary>
        /// Seconds spent heading in a random direction after getting stuck.
        /// </summary>
        const float RepositionTimeLimit = 0.5f;
        /// <summary>
        /// A rush lasts this long, then needs RushRechargeTime seconds of following before the next
        /// one.
        /// </summary>
        const float RushTimeLimit = 1f;
        const float RushRechargeTime = 5f;
        /// <summary>
        /// Seconds an enemy backs away after being hit.
        /// </summary>
        const float RunAwayTime = 0.5f;
        public bool bFollowingPlayer;
        public bool bAttacking;
        public float attackTimer;
        public float attackRate;
        public float moveSpeed;
        public float turnSpeed;
        public int baseDamage;
        public int size;
        public int monsterType;
        public float stuckTime;
        public float repositionTime;
        public Vector2 randomVector;
        public Vector2 storedVector;
        public GameObject target;
        /// <summary>
        /// Squared distance to the target, compared without taking a square root.
        /// </summary>
        public float targetDistance2;
        public float freezeTime;
        public float lifeTime;

        bool bRepositionWhenStuck;
        bool bSwoop;
        bool bSnake;
        bool bRushWhenNearby;
        bool bBackAwayWhenAttacked;
        

        float lastRushTime;
        float rushTime;
        bool bRushing;

        bool bGotAttacked;
        float runAwayTime;

        public Enemy(string name, byte type) : base(name, type)
        {
            transform3D = new GameObjectTransform3D(this);
        }

        public override void Reset()
        {
            base.Reset();

            bFollowingPlayer = true;
            bAttacking = false;
            attackTimer = 0f;
            attackRate = 0f;
            baseDamage = 0;

            lastMoveVector.X = 1f;
            lastMoveVector.Y = 0f;

            stuckTime = 0f;
            repositionTime = 0f;
            lifeTime = 0f;


            bRepositionWhenStuck = false;
            bSwoop = false;
            bSnake = false;
            bRushWhenNearby = false;

            lastRushTime = 0f;
            rushTime = 0f;
            bRushing = false;

            bBackAwayWhenAttacked = false;
            runAwayTime = 0f;
            bGotAttacked = false;
        }

        /// <summary>
        /// Only ever turns behaviour flags on, so it relies on Reset having cleared the flags from
        /// the object's previous use. Every type also repositions when stuck.
        /// </summary>
        public void SetMonsterType(int type)
        {
            monsterType = type;

            if (type == 2)     //cyber shark
            {
                bSnake = true;
            }
            else if (type == 1)//snake
            {
                bSnake = true;
            }
            else if (type == 4) //mite
            {
                bSwoop = true;
                bBackAwayWhenAttacked = true;
            }
            else if (type == 0) //mosquito
            {
                bSwoop = true;
                bRushWhenNearby = true;
            }
            else                 //other monsters (nemesis, gargoyle)
            {
                bRushWhenNearby = true;
            }

            bRepositionWhenStuck = true;
                      
        }
        
        public override void Destroy()
        {
            base.Destroy();

            GameData.orthoRenderer.AddExplosion(rect, OrthoRenderer.numExplosionParticles, OrthoRenderer.numExplosionSmokeParticles);
            // The sound array is indexed by monsterType, so it needs an entry for every type.
            GameData.gameSounds.droneExplosion[monsterType].bPlay = true;

            CMALevel level = (CMALevel) GameObject.gameplay.level;
            // Returns this object to the level's pool so it can be reused.
            level.enemyPool.ReleaseObject(this);
        }

        public override void TakeDamage( int amount,  GameObject attacker)
        {
            // Hit effects play only if the enemy still had hit points before this damage.
            if (hitPoints > 0)
            {
                GameData.orthoRenderer.AddDebrisExplosion(rect, 2, 5);
                GameData.gameSounds.factoryImpactSound.bPlay = true;
            }

          
            base.TakeDamage(amount, attacker);
            // Read by the back-away behaviour in Update.
            bGotAttacked = true;

            GameData.gameSounds.droneImpactSound.bPlay = true;

        }

        public override void Update(float totalSeconds)
        {
            lifeTime += totalSeconds;

            Rectangle targetRect;
            float moveDistance, rotateDistance;
            bool bCanAttack = false;

            // The target is the one chosen by UpdateTarget in an earlier frame.
            if (target != null)
            {
                targetRect = target.rect;

                // Inflating by one pixel on each side makes touching rectangles count as contact.
                targetRect.Inflate(1, 1);

                if (bAttacking == true)
                {
                    attackTimer += totalSeconds;
                    // Damage lands only if the enemy is still touching once attackRate seconds
                    // have passed; with the attackRate of 0 set by Reset, the attack resolves on
                    // the next frame.
                    if (attackTimer >= attackRate)
                    {
                        if (rect.Intersects(targetRect) == true)
                        {
                            target.TakeDamage(baseDamage, this);
                        }
                        attackTimer = 0f;
                        bAttacking = false;
                        // Marks the frame an attack finished, so standing still in that frame is
                        // not taken as being stuck.
                        bCanAttack = true;
                    }
                }
                else //not attacking
                {
                    if (rect.Intersects(targetRect) == true)
                    {
                        bAttacking = true;
                        attackTimer = 0;
                    }
                }
            }

            // No movement or turning while an attack is winding up.
            if (bAttacking == true) return;

            //reposition if stuck
            if (bRepositionWhenStuck)
            {
                // A zero lastMoveVector means the last move went nowhere. A new random unit
                // direction is picked, with an angle in 0 to 2pi, and it is picked again each
                // frame while the vector stays zero.
                if (lastMoveVector == Vector2.Zero && !bCanAttack)
                {
                    //start repositioning
                    bFollowingPlayer = false;
                    repositionTime = 0;
                    float randomAngle = (float)GameData.random.NextDouble();
                    randomAngle *= MathHelper.Pi ;
                    randomAngle *= 2;
                    randomVector.X = (float)Math.Sin(randomAngle);
                    randomVector.Y = (float)Math.Cos(randomAngle);
                }

                // After 0.5 s of heading in the random direction, the enemy follows again.
                if (repositionTime > RepositionTimeLimit)
                {
                    bFollowingPlayer = true;
                    repositionTime = 0f;
                    
                }
            }
                        

            if (bFollowingPlayer == false )
            {
                
                repositionTime += totalSeconds;

            }
            else
            {
               // Retargets every frame while following; with no active player, the enemy stays
               // still.
               UpdateTarget();
                if (target == null)
                {
                    return;
                }
            }
            

            //orient and move
            
            moveDistance = moveSpeed * totalSeconds;
            rotateDistance = turnSpeed * totalSeconds;

            //get direction u want to face
            Vector2 aimVector = Vector2.Zero;


            if (bFollowingPlayer == true)
            {
                
                //get vector towards target
                 aimVector = target.position - position;

            }
            else
            {
                
                aimVector = randomVector;
            }
            

            if ( aimVector != Vector2.Zero)
                aimVector.Normalize();

            //turn 90 degree
            Vector2 rotatedVector = new Vector2(-aimVector.Y, aimVector.X );

            

            //move forward
            Vector2 forwardVector = aimVector * moveDistance;
            
            // moveVector is rebuilt from scratch each frame, and the behaviours below add to it or
            // scale it.
            this.moveVector = forwardVector;

            if (bFollowingPlayer == true)
            {
                

                //behavior swoop toward  player side to side then fire at player
                if (bSwoop == true)
                {
                    //back and forth movement
                    float amount = (float)Math.Sin(lifeTime);
                    // Sideways sway of up to one step's length along the perpendicular, with one
                    // full swing every 2pi seconds; at lifeTime pi/2 it adds a full step.
                    rotatedVector *= amount;
                    rotatedVector *= moveDistance;
                    moveVector += rotatedVector;

                }
                //behavior snake toward player
                if (bSnake == true)
                {
                    //back and forth movement
                    float amount = (float)Math.Sin(lifeTime * 4);
                    // A weave four times faster than the swoop, with one full swing every pi/2
                    // seconds.
                    rotatedVector *= amount;
                    rotatedVector *= moveDistance;
                    moveVector += rotatedVector;

                }


                
                //rushing
                if (bRushWhenNearby == true)
                {
                    if (bRushing == true)
                    {
                        // A rush triples the whole move, weave included, for RushTimeLimit
                        // seconds.
                        rushTime += totalSeconds;
                        if (rushTime > RushTimeLimit)
                        {
                            bRushing = false;
                        }
                        else
                        {
                            moveVector *= 3f;
                        }
                    }
                    else //not currently rushing 
                    {
                        // Recharge time counts only while the enemy is following and not rushing.
                        lastRushTime += totalSeconds;
                        if (lastRushTime > RushRechargeTime)
                        {
                            rushTime = 0f;
                            bRushing = true;
                            lastRushTime = 0f;
                        }
                    }
                }

                //looputie backaway
                if (bBackAwayWhenAttacked == true)
                {
                    if (bGotAttacked == true)
                    {
                        runAwayTime += totalSeconds;
                        if (runAwayTime > RunAwayTime)
                        {
                            bGotAttacked = false;
                            runAwayTime = 0;
                        }
                        else //backaway
                        {
                            // Applied after any rush, so a hit during a rush reverses the tripled
                            // move.
                            moveVector = -moveVector;
                        }
                    }
                }
            }
            
            aimVector.Y = aimVector.Y * -1f; //coordinate system of model is all wrong
            if (ViewControl.b8WayAiming )
            {


                // 8-way aiming snaps each axis to -1, 0 or 1 with a 0.25 dead zone; for example,
                // (0.9, -0.2) becomes (1, 0).
                if (aimVector.X != 0)
                {
                    if (Math.Abs(aimVector.X) > 0.25)
                    {
                        aimVector.X = aimVector.X / Math.Abs(aimVector.X);
                    }
                    else
                    {
                        aimVector.X = 0;
                    }
                }
                if (aimVector.Y != 0)
                {
                    if (Math.Abs(aimVector.Y) > 0.25)
                    {
                        aimVector.Y = aimVector.Y / Math.Abs(aimVector.Y);
                    }
                    else
                    {
                        aimVector.Y = 0;
                    }
                }

                // For the heading angle, (1, 0) gives pi/2 - pi/2 = 0 and (0, 1) gives pi/2 - 0 =
                // pi/2.
                float degRadian = (float)(MathHelper.PiOver2 - Math.Atan2(aimVector.X, aimVector.Y));

                // With no aim, as on top of the target, the heading stays as it is.
                if (aimVector != Vector2.Zero)
                {
                    transform3D.SetRotationY(degRadian);
                }
            }
            else if (aimVector != Vector2.Zero)
            {
                aimVector.Normalize();

                Vector2 force = aimVector * moveDistance;

                Vector2 lookAt = position + force;

                // Turns at most rotateDistance radians this frame toward a point one step along
                // the aim.
                float newAngle =
                    MathFunctions.TurnToFace(position, lookAt, transform3D.GetRotationY(), rotateDistance);

                transform3D.SetRotationY(newAngle);
            }
              

        }

        /// <summary>
        /// Picks the nearest active player by squared distance, considering only beacon players
        /// when any exist. On a tie the earlier player is kept, and target stays null if no player
        /// is active.
        /// </summary>
        public void UpdateTarget()
        {
            
            
            target = null;
            
            List<GameObject> players;
            CMALevel level = (CMALevel) GameObject.gameplay.level;
            
            
            if ( level.beaconPlayers.Count > 0)
            {
                players = level.beaconPlayers;
            }
            else
            {
                players = level.gameObjMgr[(int) CMAObjectTypes.Player].gameObjects;
            }

            for (int i = 0; i < players.Count; i++)
            {
                // Every object in the chosen list is cast to PlayerMouse.
                PlayerMouse p = (PlayerMouse)players[i];

                if (p.bActive)
                {
                    
                    float distance2 = level.GetDistance2(this, p);

                    if (target == null) 
                    {
                        target = p;
                        this.targetDistance2 = distance2;
                    }
                    else
                        if (distance2 < this.targetDistance2)
                        {
                            target = p;
                            targetDistance2 = distance2;
                        }
                      
                }
            }

        }
    }
}
