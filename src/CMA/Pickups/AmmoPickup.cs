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

using ObmeDor.Engine;
using ObmeDor.CMA.GameObjects;

namespace ObmeDor.CMA.Pickups
{
	public class AmmoPickup : Pickup
	{
		public int clips; // How many ammo clips will this pickup give.

		/// <summary>
		/// Constructor
		/// </summary>
		public AmmoPickup (int clips) : base("Ammo",CMAObjectTypes.Pickup)
		{
			this.clips = clips;
		}

		/// <summary>
		/// Called when a pickup is picked up by the player.
		/// </summary>
		/// <param name="gameObject"></param>
		public override void Give (GameObject gameObject)
		{
			// The cast throws if a non-PlayerMouse is passed in.
			PlayerMouse pm = (PlayerMouse)gameObject;
			// Both weapon slots are refilled; an empty slot is skipped.
			for(int i=0; i<2; i++)
			{
				if(pm.weapons[i].weapon != null)
				{
					// This gives an amount of ammo that would allow the player to obtain a 'clip' worth of ammo.
					// The amount of ammo in a clip is determined from the starting ammo count for a given weapon. 
					// By default, this is 10% of the starting ammo count (e.g. 20 starting -> 2 clip size).
					pm.weapons[i].ammo += clips * (pm.weapons[i].weapon.template.startingAmmo / 10);
				}
			}
			base.Give(gameObject);
		} // end method Give
	
	} // end class AmmoPickup
} // end namespace
