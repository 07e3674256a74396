using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using SynapseGaming.LightingSystem.Core;

namespace ObmeDor.Engine
{
    public class Gameplay
    {
        /// <summary>
        /// MaxPlayers and GrenadeDamageRadius are compile-time constants, so a change needs a
        /// rebuild of every assembly that reads them.
        /// </summary>
        public const int MaxPlayers = 4;
        public const int GrenadeDamageRadius = 128;

        public GameEngine gameEngine;

        public int numPlayers;

        public Level level;

        public bool bGameEnded;
        public bool bPlayersDead;

        public bool bPauseGameplay;

        /// <summary>
        /// Mutators are updated in list order every frame. LoadMutators clears the list before
        /// refilling it.
        /// </summary>
        public List<Mutator> mutators;

        public Gameplay()
        {
            mutators = new List<Mutator>();
        }

        // Set stuff back to level start, also used to signal a continue if applicable
        public virtual void Reset()
        {
            bGameEnded = false;
            bPlayersDead = false;
        }

        // This functionality is different when called at different times 
        // Basically environmental mutators do their job when a level 
        // starts, while player related mutators do their thing at
        // player creation
        public virtual void LoadMutators()
        {
            mutators.Clear();
        }

        /// <summary>
        /// Only mutator timers advance here. The level is not updated by this method.
        /// </summary>
        public virtual void Update(float totalSeconds)
        {
            for (int m = 0; m< mutators.Count; m++ )
            {
                Mutator mutator = mutators[m];
                mutator.Update(totalSeconds);
            }
        }

        public virtual void Draw(float totalSeconds)
        {
            level.Draw(totalSeconds);
        }

        /// <summary>
        /// Stops moving the remaining objects for this frame as soon as the collision manager
        /// reports a collision with stop-on-collision set.
        /// </summary>
        private void ProcessObjectMovement()
        {
            // Process the movement for type
            GameObject testObject2D = null;

            for (int t = 0; t < level.gameObjMgr.Length; ++t)
            {
                int numObjects = level.gameObjMgr[t].gameObjects.Count;

                for (int i = 0; i < numObjects; ++i)
                {
                    testObject2D = level.gameObjMgr[t].gameObjects[i];

                    if (testObject2D.moveVector != Vector2.Zero)
                    {
                        level.collisionMgr.ProcessObjectMovement(testObject2D);

                        if (level.collisionMgr.bCollision && level.collisionMgr.bStopOnCollision)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }
}
