/*
 * Keeps a flat list of game objects, updates each one once per frame in list order, and finds
 * objects by name. DoorObject is a game object set up as solid and not damagable. GOMDrawType
 * lists draw modes as plain integers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.Engine
{
    public static class GOMDrawType
    {
        /// <summary>
        /// These are mutable static fields rather than constants, so they cannot serve as case
        /// labels in a switch.
        /// </summary>
        public static int None = 0;
        public static int Normal = 1;
        public static int Instanced = 2;
        public static int Custom = 3;
    }

    /* ---------------------------------------- GameObjectManager CLASS ---------------------------------------- */
    public class GameObjectManager
    {
        public List<GameObject> gameObjects = new List<GameObject>();

        public GameObjectManager()
        {
        }

        public virtual void Update(float timeSeconds)
        {
            // The count is read once, so objects added during this loop wait until the next
            // Update. Removing an object during the loop can make the list indexer run past the
            // end.
            int NUM = gameObjects.Count;
            GameObject currGameObject = null;
            for (int i = 0; i < NUM; i++)
            {
                currGameObject = gameObjects[i];
                currGameObject.Update(timeSeconds);
            }
        }

        public void Clear()
        {
            gameObjects.Clear();
        }

        public GameObject GetObjectByName(string findName)
        {
            // Linear search that returns the first object whose name matches exactly, or null when
            // none does or the list is empty.
            for (int i = 0; i < gameObjects.Count; i++)
                if (gameObjects[i].name == findName)
                    return gameObjects[i];
            return null;
        }

        public void Draw(float timeSeconds)
        {
            return;
        }
    }
    /* ---------------------------------------- GameObjectManager CLASS ---------------------------------------- */


    /* ---------------------------------------- DoorObject CLASS ---------------------------------------- */
    public class DoorObject : GameObject
    {
        public Door door;

        public DoorObject(string name, byte type)
            : base(name, type)
        {
            // The base constructor runs first, so these three settings override any values it
            // assigned.
            this.bDamagable = false;
            this.transform3D = null;
            this.bSolid = true;
        }
    }
}
