/*
 * Base weapon that links a model to its StoreItemWeapon template and that template's index; Use
 * and Reload are empty virtual hooks, and WeaponRanged adds nothing to them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.CMA;

namespace ObmeDor.Core
{
    public class Weapon
    {
        public StoreItemWeapon template;
        public int templateIndex;
        public Model model;

        public Weapon()
        {
        }

        public virtual void Use()
        {
        }

        public virtual void Reload()
        {
        }
    }

    class WeaponRanged : Weapon{
        public WeaponRanged()
        {
        }
    }
}
