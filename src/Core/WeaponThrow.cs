/*
 * Weapon subclass with no behaviour of its own; its constructor only calls the base Weapon
 * constructor, so it acts exactly like a plain Weapon.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Lights;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Shadows;
using SynapseGaming.LightingSystem.Rendering;

using ObmeDor.Core;
using ObmeDor.Engine;
using ObmeDor.CMA.Pickups;

namespace ObmeDor.Core
{
    class WeaponThrow : Weapon
    {
        public WeaponThrow()
            : base()
        {
        }
    }
}
