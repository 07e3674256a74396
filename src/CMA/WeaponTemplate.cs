/*
 * Plain weapon stat records with public fields and [Serializable] marking. WeaponTemplates wraps
 * an array of them so a whole set can be handled as one object.
 */
using System;
using System.Xml.Serialization;

namespace ObmeDor.CMA
{
    [Serializable]
    public class WeaponTemplates
    {
        public WeaponTemplate[] weapons;
    }

    [Serializable]
    public class WeaponTemplate
    {
        public String name;
        public String weaponType;
        public int bulletType;
        public int cost;
        public float rateOfFire;
        public float velocity;
        public float lifetime;
        public int baseDamage;
        public int startingAmmo;
        public int fireType;
        public int ammoSize;
        public int fireOffset;
        public String fireSound;
        public String emptySound;
        public String reloadSound;
    }
}
