using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

namespace ObmeDor.Engine
{
    /// <summary>
    /// A solid slot that accepts one specific item once and then posts its level event.
    /// </summary>
    public class ItemHolder : GameObject
    {
        public Texture2D texture; // Item holder texture

        // Item that belongs in this holder
        public string targetItem;

        // Event to send once item is put in the correct position and position map should go away
        // Targets are an array of levelEventTargets to bump
        public string eventName;
        public List<string> eventTargets = new List<string>();

        public bool bItemPresent; // Item has been added to holder slot properly

        public ItemHolder(string name, byte type) : base(name, type)
        {
            // Not damagable, so splash and bullets do nothing to it and ProcessDestroyedObjects
            // never removes it.
            bDamagable = false;
            bSolid = true;

            // We must set the transform to null manually since at the point where this command is executed
            // the object has not been properly constructed.
            transform3D = null;

            bItemPresent = false;

            eventName = "";
        }

        public bool GiveItem(Item item)
        {
            // Once filled, the slot rejects every later item. A false result leaves the item with
            // the caller.
            if (bItemPresent == false && item.uniqueID == targetItem)
            {
                bItemPresent = true;

                // Run the event for this which may make the level progress if so
                RunEvent();

                return true;
            }

            return false;
        }
    
        public void RunEvent()
        {
            // An empty name sends nothing, which is the constructor's default.
            if (eventName != null && eventName != "")
            {
                // Targets are sent as one comma-joined string: door1 and door2 become
                // "door1,door2", so target names must not contain commas.
                gameplay.level.SendEvent(eventName, string.Join(",",
                                                                eventTargets.ToArray()));


            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void TakeDamage(int damage, GameObject attacker)
        {
        }

        public override void Update(float timeSeconds)
        {
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            // The texture is stretched to fill rect.
            spriteBatch.Draw(texture, rect, Color.White);
        }
    }
}
