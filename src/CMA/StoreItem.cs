/*
 * Data types for store contents and instanced drawing. StoreItem holds a serializable entry's
 * index, name, cost and description lines, and StoreItemWeapon adds firing, ammo, damage and sound
 * settings. The transform classes pair instanced models with arrays of per-instance matrices.
 */
using System;

using Microsoft.Xna.Framework;
using InstancedModelSample;

namespace ObmeDor.CMA
{
    [Serializable]
    public class StoreItem
    {
        public int index;
        public string name;
        public int cost;
        public string[] description;

        /// <summary>
        /// Only name and cost get values; index stays 0 and description stays null until set.
        /// </summary>
        public StoreItem()
        {
            name = "";
            cost = 0;
        }
    }

    [Serializable]
    public class StoreItemWeapon : StoreItem
    {
        public string weaponType;
        public byte bulletType;
        public byte ammoSize;
        public float rateOfFire;
        public float velocity;
        public float lifetime;
        public int baseDamage;
        public int startingAmmo;
        public int fireType;
        public string fireSound;
        public string emptySound;
        public string reloadSound;
    }

    public class InstancedModelTransforms
    {
        public int indexPos;
        public InstancedModel model;
        public Matrix[] transforms;
    }

    public class DroneTransforms
    {
        public int count;
        public Matrix[] instanceTransforms;
    }

    public class PickupTransforms
    {
        public int count;
        public int indexPos;
        public InstancedModel model;
        public Matrix[] instanceTransforms;
    }
}
