/*
 * A scene object that another object can take, drop or use. Taking removes it from the level,
 * dropping puts it back at the owner's origin, and using does nothing unless overridden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
	public class Item : GameObject
    {

        public string uniqueID;       // Used to identify quest items
        public Texture2D texture;

        public Item(string name, byte type)
            : base(name, type)
        {
            // Items take no damage and are not solid.
            bDamagable = false;
            bSolid = false;
        }

        public virtual void Take(GameObject owner)
        {
            // Remove this object from the scene
            GameObject.gameplay.level.RemoveGameObject(this);
        }

        public virtual void Drop(GameObject owner)
        {
            // Aligns the item's origin with the owner's: an owner at (100, 200) with origin (16,
            // 16) and an item origin of (8, 8) put the item at (108, 208).
            Point dropPosition = new Point(owner.rect.X + (int)owner.origin.X, owner.rect.Y + (int)owner.origin.Y);
            dropPosition.X -= (int)origin.X;
            dropPosition.Y -= (int)origin.Y;
            SetPosition(dropPosition);
            GameObject.gameplay.level.AddGameObject(this);
        }

        public virtual void Use(GameObject owner)
        {

        }

        public override void Update(float timeSeconds)
        {
            base.Update(timeSeconds);
        }

        public override void Draw(SpriteBatch spriteBatch, float timeSeconds)
        {
            spriteBatch.Draw(texture, rect, Color.White);
        }
    }
}
