using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Shadows;

namespace ObmeDor.Engine
{
	/// <summary>
	/// Keeps a list of GameObjects that are within a cell region
	/// </summary>
	public class TileMapCollisionCell
	{
		/// <summary>
		/// head and tail are the ends of a doubly linked list threaded through GameObject.prev and
		/// next. Both are null when the cell is empty.
		/// </summary>
		public GameObject head;
		public GameObject tail;

		/// <summary>
		/// Constructor
		/// </summary>
		public TileMapCollisionCell()
		{

		}

		/// <summary>
		/// Helper function that returns the number of game objects
		/// currently within this cell
		/// </summary>
		/// <returns></returns>
		public int GetDebugLinkCount()
		{
			int count = 0;

			GameObject iter;

			for(iter = head; iter != null; iter = iter.next)
			{
				count++;
			}

			return count;
		}

		/// <summary>
		/// Dumps all gameObjects from this cell
		/// </summary>
		public void Reset()
		{
			// Removing from the tail walks back through prev until tail becomes null, leaving
			// every object unlinked.
			while (tail != null)
			{
				RemoveLink(tail);
			}
		    
		    
		    head = null;
			tail = null;
		}

        /// <summary>
        /// Adds a game object link into the cell
        /// </summary>
        /// <param name="link">GameObject to add</param>
        public void AddLink(GameObject link)
		{
			// An empty cell takes the link as both head and tail. The link's old prev and next are
			// not cleared here.
			if(head == null)
			{
				head = link;
				tail = link;
				return;
			}

			// Appends at the tail. The link must not already be in this cell or another one.
			tail.AddNext(link);
			tail = link;
		}

        /// <summary>
        /// Removes a game object from the cell
        /// </summary>
        /// <param name="link">gameobject to remove</param>
        public void RemoveLink(GameObject link)
		{
			// The ends are moved before link.Remove() clears the link's prev and next. The link is
			// assumed to belong to this cell.
			if(tail == link)
			{
				tail = tail.prev;
			}
			if(head == link)
			{
				head = head.next;
			}
			link.Remove();
		}
	} // end class TileMapCollisionCell
} // end namespace ObmeDor.Engine
