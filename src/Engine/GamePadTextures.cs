/*
 * Declares the game pad texture contract: load the textures with the engine, then look up a button
 * texture by its id.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Engine;

namespace ObmeDor.Engine
{
	public abstract class GamePadTextures
	{
		public abstract void LoadTexture (GameEngine game);
		public abstract Texture2D GetTexture (EGamePadTextureID id);
	}

} // ObmeDor.Engine
