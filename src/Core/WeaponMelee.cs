/*
 * Declares a Weapon subclass that adds no members of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using ObmeDor.Engine;

namespace ObmeDor.Core
{
    class WeaponMelee:Weapon
    {
    }
}
