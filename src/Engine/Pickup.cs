using System;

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

namespace ObmeDor.Engine
{
	/// <summary>
	/// A pickup is linked with transform3D, so SetPosition also moves its 3D transform.
	/// </summary>
	public class Pickup : GameObject
	{
		public float lifeTime; // Lifetime of the pick-up

		public byte pickupType; // Type of pickup
			
		/// <summary>
		/// Constructor; a pickup is neither damagable nor solid.
		/// </summary>
		public Pickup(string name, byte type) : base(name, type)
		{
				bDamagable = false;
				bSolid = false;
				lifeTime = 0f;
				// Created here so that pickups always have a transform for SetPosition to update.
				transform3D = new GameObjectTransform3D(this);
		}

		public override void Reset()
		{
			// Only the age is cleared; the base Reset does nothing.
			lifeTime = 0f;
		}

		/// <summary>
		/// Virtual function to give a pickup to the player (or a playermouse)
		/// </summary>
		/// <param name="gameObject"></param>
		public virtual void Give(GameObject gameObject)
		{
		}

		 

		public override void Update(float timeSeconds)
		{
			// Counts up from zero; expiry against this age is checked by the caller.
			lifeTime += timeSeconds;
			base.Update(timeSeconds);
		}

	} // end class
} // end namespace
