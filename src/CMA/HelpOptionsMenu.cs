/*
 * Builds the Help & Options quick menu, whose four items each open a help or settings screen
 * through the shared screen system, while B or Back returns to the main quick menu.
 */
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

namespace ObmeDor.CMA
{
	public class HelpOptionsMenu : QuickMenu
	{
		// Constructor
		public HelpOptionsMenu() : base("HelpOptionsQuickMenu", "Help & Options")
		{
			// On the 1280x720 layout a 1024x576 rectangle is placed at (128, 72).
			base.SetTargetRectCentered(1024, 576);
		}

		/// <summary>
		/// The QuickMenu base constructor calls this, so the items exist before this class's
		/// constructor body runs; their order sets their selection indices 0 to 3.
		/// </summary>
		public override void InitMenu()
		{
			AddMenuItem("How To Play", HowToPlayMenuItem);
			AddMenuItem("Controls/HUD", ControlsMenuItem);
			AddMenuItem("Audio Levels", AudioLevelsMenuItem);
			AddMenuItem("HUD Position", HUDPositionMenuItem);
		}

		//-----

		public override void ExitScreen()
		{
			game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
		}

		public void HowToPlayMenuItem()
		{
			game.screenSystem.ShowPopup(CMAScreens.HowToPlayContents);
		}

		public void ControlsMenuItem()
		{
			game.screenSystem.ShowPopup(CMAScreens.ControlsScreen);
		}

		public void AudioLevelsMenuItem()
		{
			game.screenSystem.ShowPopup(CMAScreens.AudioLevelOptions);
		}

		public void HUDPositionMenuItem()
		{
			// This item switches screens with ShowScreen, while the other three items open popups
			// with ShowPopup.
			game.screenSystem.ShowScreen(CMAScreens.HUDPositionScreen);
		}
	} // End of HelpOptionsMenu class
} // End of namespace
