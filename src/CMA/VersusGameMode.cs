/*
 * Versus mode joins the level as a CMAGameMode in which every hook is empty and both spawn checks
 * return false. With this mode active, it spawns no enemies or factories and adds no per-frame
 * update, drawing or debug output of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	public class VersusGameMode : CMAGameMode
	{
		public VersusGameMode(CMALevel level) : base(level)
		{
		}

		#region CMAGameMode Implementations

		public override void Reset()
		{
		}

		public override void Update(float timeSeconds)
		{
		}

		public override bool CanSpawnEnemy()
		{
			return false;
		}

		public override bool CanSpawnFactory()
		{
			return false;
		}

		public override void SpawnEnemy()
		{
		}

		public override void SpawnFactory()
		{
		}

		public override void Draw(float timeSeconds)
		{
		}

		public override void DrawDebugData()
		{
		}

		#endregion
	}
}
