/*
 * Groups several door objects into one door, combining their rectangles into the door's area and
 * placing the object and its animation at that area's top-left corner. Update advances the door
 * state, and Draw passes the state's open percentage to the animation so the picture follows the
 * state. animDoor is not set in the constructor, so it must be assigned before any door object is
 * added.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Core;


namespace ObmeDor.Engine
{
    public class Door : GameObject
    {
        public DoorStateManager doorStateManager;
        public List<DoorObject> doorObjects;
        public AnimDoor animDoor;
        public DoorPortal portal;

        //-------------------------------------------------------
        public Door(string name, byte type)
            : base(name, type)
        {
            bDamagable = false;
            bSolid = false;
            transform3D = null;
            doorObjects = new List<DoorObject>();
        }

        //-------------------------------------------------------
        public void AddDoorObject(DoorObject doorObject)
        {
            doorObject.door = this;
            if (doorObjects.Count == 0)
            {
                // The first door object sets the rectangle outright. Later ones are merged into
                // the existing rectangle.
                rect = doorObject.rect;
            }
            else
            {
                rect = RectangleExtensions.GetMergedRect(rect, doorObject.rect);
            }
            doorObjects.Add(doorObject);
            SetPosition(rect.X, rect.Y);
            animDoor.position.X = rect.X;
            animDoor.position.Y = rect.Y;
        }

        //-------------------------------------------------------
        public override void Update(float timeSeconds)
        {
            doorStateManager.Update(timeSeconds);
        }

        //-------------------------------------------------------
        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            animDoor.animValue = doorStateManager.percentOpen;
            animDoor.Draw(spriteBatch, timeSeconds);
        }
    } // class Door

} // ObmeDor.Engine
