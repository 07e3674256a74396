using Microsoft.Xna.Framework;
using SynapseGaming.LightingSystem.Rendering;

namespace ObmeDor.Engine
{
	/// <summary>
	/// PlayScreen is the parent class for all gameplay screens. This class is derived from
	/// TransitionScreen. PlayScreen subclasses are any logic or UI screens used within the game.
	/// </summary>
	public class PlayScreen : TransitionScreen
	{
		/// <summary>
		/// Constructor for a new PlayScreen.
		/// </summary>
		public PlayScreen()
		{}

		/// <summary>
		/// This function initializes the play screen - called after it is created.
		/// </summary>
		public virtual void Initialize ()
		{}
	} // end class PlayScreen
} // end namespace ObmeDor.Engine
