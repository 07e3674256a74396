/*
 * Keeps a fixed set of preallocated game objects in a doubly linked free list, built from their
 * next and prev links. Callers size the pool, place every object with SetObject, then call
 * FillPool or Reset. GetObject takes from the tail and ReleaseObject appends to the tail, so the
 * most recently released object is handed out first. usage counts objects currently out, and
 * maxUsage records the peak.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObmeDor.Engine
{
    public class GameObjectPool
    {
        private GameObject head;
        private GameObject tail;

        private GameObject[] gameObjectArray;
        private int size;
        private int usage; // usage from when we grabbed an object from the 'bank'
        private int maxUsage; // debug variable

        //---------------------------------
        public GameObjectPool()
        {
        }

        //---------------------------------
        public void SetPoolSize(int poolSize)
        {
            size = poolSize;
            // Every slot starts null, so each index must be given an object before FillPool links
            // them.
            gameObjectArray = new GameObject[size];
        }

        //---------------------------------
        public void SetObject(int index, GameObject go)
        {
            gameObjectArray[index] = go;
        }

        //---------------------------------
        public void FillPool()
        {
            for (int i = 0; i < size; i++)
                AddLink(gameObjectArray[i]);
        }

        //---------------------------------------------------------
        public void Reset()
        {
            // unlink everything and rebuild the pool from the object array
            while (tail != null)
                RemoveLink(tail);
            head = null;
            tail = null;
            usage = 0;
            FillPool();
        }

        //---------------------------------------------------------
        // NOTE: Game Objects are in a link list, and will have to reset bonds 
        public GameObject GetObject()
        {
            ++usage;
            if (usage > maxUsage)
            {
                maxUsage = usage;
            }
            // Returns null when the free list is empty. Clearing the links gives the caller an
            // object detached from the pool's list.
            GameObject go = tail;
            if (go != null)
            {
                RemoveLink(tail);
                go.next = null;
                go.prev = null;
            }
            return go;
        }
        //---------------------------------------------------------
        public void ReleaseObject(GameObject gameObject)
        {
            gameObject.prev = null;
            gameObject.next = null;
            --usage;
            AddLink(gameObject);
        }
        //---------------------------------------------------------
        private void AddLink(GameObject link)
        {
            if (head == null)
            {
                head = link;
                tail = link;
            }
            else
            {
                tail.AddNext(link);
                tail = link;
            }
        }
        //---------------------------------------------------------
        private void RemoveLink(GameObject link)
        {
            // Head and tail move to the neighbours before the object's own Remove call. A lone
            // object leaves both null, which is the empty state AddLink checks for.
            if (tail == link)
            {
                tail = tail.prev;
            }
            if (head == link)
            {
                head = head.next;
            }
            link.Remove();
        }
    } // class GameObjectPool
} // namespace ObmeDor.Engine
