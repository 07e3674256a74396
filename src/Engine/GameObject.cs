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
	/// Base object with a rectangle, position and hit points. The prev and next fields link it into
	/// at most one collision-cell list at a time.
	/// </summary>
	public class GameObject
	{
		public static Gameplay gameplay;

		public string name;

		public byte type;
		public Rectangle rect;
		public Vector2 position;
		public Vector2 origin;

		public Vector2 moveVector;

		// Needed by player for camera shake.
		public Vector2 lastMoveVector;

		public Vector2 debugSavedMoveVector;
		public Vector2 debugActualMoveVector;
		//----
		public bool bCollisionDetected;
		public bool bStatic;
		public bool bSolid;

		public GameObject prev;
		public GameObject next;
		
		public byte collisionMask;

		public Vector2 debugLastPosition;

		public GameObjectTransform3D transform3D;

		public GameObject lastAttacker; // Game object this game object was last shot by.
		public bool bDamagable; // Determines whether or not this object can be damaged.
		public int hitPoints; // How many more shots before we blow up!
		public int startingHP;
		/// <summary>
		/// Objects start solid, damageable, non-static and with zero hit points. Because TakeDamage
		/// only applies while hitPoints &gt; 0, an object takes no damage until SetHitPoints is
		/// called.
		/// </summary>
		public GameObject(string name, byte type)
		{
			this.name = name;
			this.type = type;

			rect = new Rectangle();
		    position = Vector2.Zero;
            origin = Vector2.Zero;
			moveVector = Vector2.Zero;

			bStatic = false;
			bSolid = true;
			bDamagable = true;
			collisionMask = 0;
		}

        /// <summary>
        /// Virtual function to reset your object.  For example, sets position back
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Sets the position of the object by setting the rectangle to the vector passed in.  If the object has a transform3D
        /// I also sets its position
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Point pos)
        {
            this.SetPosition(pos.X, pos.Y);
        }

        /// <summary>
        /// Sets the position of the object by setting the rectangle to the vector passed in.  If the object has a transform3D
        /// I also sets its position
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector2 pos)
        {
            position = pos;
            // Float positions are truncated toward zero for the rectangle; e.g. -0.5 becomes 0.
            rect.X = (int)pos.X;
            rect.Y = (int)pos.Y;

			if (transform3D != null)
			{
				transform3D.SetPosition (pos);
			}			
        }

        /// <summary>
        /// Sets the position of the object by setting the rectangle to the vector passed in.  If the object has a transform3D
        /// I also sets its position
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(int x, int y)
        {
            position.X = x;
            position.Y = y;
            rect.X = x;
            rect.Y = y;

            if(transform3D != null)
            {
                transform3D.SetPosition(x,y);
            }            
        }

        /// <summary>
        /// sets the size to be the passed in point
        /// </summary>
        /// <param name="size"></param>
        public void SetSize(Point size)
        {
            rect.Width = size.X;
            rect.Height = size.Y;
            // Integer division: an odd size rounds the origin down, e.g. width 5 gives origin X 2.
            origin.X = size.X/2;
            origin.Y = size.Y/2;
        }

        /// <summary>
        /// Sets the size based on w and h
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetSize(int width, int height)
        {
            rect.Width = width;
            rect.Height = height;
            origin.X = width/2;
            origin.Y = height/2;
        }

		/// <summary>
		/// Virtual function to damage the game object. The game object needs the amount of damage it takes and the attacker, which may be NULL.
		/// </summary>
		/// <param name="damage">The amount of damage the game object takes.</param>
		/// <param name="attacker">The attacking game object, which cannot be the game object itself.</param>
		public virtual void TakeDamage(int damage, GameObject attacker)
		{
			// Damage only lands while hit points remain, and it can push them below zero. Once at
			// zero or below, further hits and the attacker are ignored.
			if(hitPoints > 0)
			{
				lastAttacker = attacker;
				hitPoints -= damage;
			}
		}

        /// <summary>
        /// Main update loop for a game object
        /// </summary>
        /// <param name="timeSeconds"></param>
        public virtual void Update(float timeSeconds)
        {
        }

        /// <summary>
        /// Calls the main draw for a game object.
        /// </summary>
        /// <param name="timeSeconds"></param>
        public virtual void Draw (SpriteBatch spriteBatch, float timeSeconds)
        {
        }

        /// <summary>
        /// Cleans up when a game object is destroyed
        /// </summary>
        public virtual void Destroy()
        {
        }

		/// <summary>
		/// Sets the event objects hit points to the given number
		/// </summary>
		/// <param name="hp">The hp the event object is to be set with.</param>
		public void SetHitPoints(int hp)
		{
			hitPoints = hp;
			// Also records the starting value, so calling this again mid-game resets the baseline.
			startingHP = hp;
		}

        /// <summary>
        /// Adds a prev link to this node.  It sets up the double linked list.
        /// it sets the prev node's next
        /// the current prev's prev to it's next.
        /// and then it sets the current prev to the new prev.
        /// so it goes
        /// newPrev -> prev -> this
        /// as you can see this.prev = newPrev;
        /// </summary>
        /// <param name="prevLink">Node to set prev to</param>
        public void AddPrev(GameObject prevLink)
        {
            // Inserts prevLink between this node and its old prev. prevLink must not already be in
            // a list, because its old links are overwritten without being unlinked.
            prevLink.next = this;
            prevLink.prev = prev;

            if(prev != null)
            {
                prev.next = prevLink;
            }
            prev = prevLink;
        }

        /// <summary>
        /// adds a next node to this one. Again this sets up the double linked list.
        /// it first sets it's next node to prev
        /// then it sets the next node's prev to this.
        /// if there is a node after next node, it sets that node's prev to the passed in node
        /// nextLink's next is set to this.next
        /// nextLink's prev is set to this.
        /// ifnext i snot null it's prev is set to nextLink.
        /// this.next is set to nextLink.
        /// </summary>
        /// <param name="nextLink"></param>
        public void AddNext(GameObject nextLink)
        {
            // Inserts nextLink right after this node. As with AddPrev, nextLink must be unlinked
            // first.
            nextLink.next = next;
		    nextLink.prev = this;
            
            if(next != null)
            {
                next.prev = nextLink;
            }
            next = nextLink;
        }

        /// <summary>
        /// Removes the current node from the list.  Sets the prev and next to have a link past this node.  
        /// if this's node's prev is not null then next is set to the next of this node
        /// if the this node's next is not null, then prev is set
        /// to handle bounds, prev and next are set to null.
        /// </summary>
        public void Remove()
        {
            // Unlinks from the neighbours and clears both links. The owning cell's head and tail
            // are not changed here; see TileMapCollisionCell.RemoveLink.
            if(next != null)
            {
                next.prev = prev;
            }
            
            if(prev != null)
            {
                prev.next = next;
            }

            prev = null;
            next = null;
        }	
	}
}
