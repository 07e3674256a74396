/*
 * Represents a rectangular trigger area as a game object that cannot be damaged, is not solid and
 * has no 3D transform, and that carries a trigger type, an owning object and a bit mask.
 */
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Subsystems;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Shadows;

namespace ObmeDor.Engine
{
    public class Trigger:GameObject
    {
        public TriggerType triggerType;
        public GameObject owner;
        public uint mask;

        public Trigger(string name, byte type)
            : base(name, type)
        {
            bDamagable = false;

            transform3D = null;
            bSolid = false;
        }

        public void SetRect(Rectangle rect)
        {
            // Keeps the object's position at the rectangle's top-left corner.
            this.rect = rect;

            SetPosition(rect.X, rect.Y);
        }

        public void BeginTriggerTest()
        {
        }

        public void OnTrigger(GameObject gameObject)
        {
        }

        public void EndTriggerTest()
        {
        }
    }
}
