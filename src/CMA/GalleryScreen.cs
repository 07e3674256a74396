/*
 * Offers a menu of three extras screens, where each item switches the screen system to another
 * screen and backing out returns to the main quick menu. The book item first checks for a trial
 * session when Xbox Live is in use; in that case it fills in the confirmation popup with a message
 * and a yes handler and shows that popup instead of the book screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObmeDor.Engine;

namespace ObmeDor.CMA
{
	public class GalleryScreen : QuickMenu
	{
		public GalleryScreen()
			: base("GalleryScreen", "Gallery")
		{
			this.SetTargetRectCentered(1024, 576);
		}

        public override void InitMenu()
        {
			AddMenuItem("ObmeDor Origin [Book]", ObmeDorOriginBookMenuItem);
			AddMenuItem("Music Player", MusicPlayerMenuItem);
			AddMenuItem("Credits", CreditsMenuItem);
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override void ExitScreen()
		{
			TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MainQuickMenu);
		}

		public void ObmeDorOriginBookMenuItem()
		{
			// Ensure we're not on silver/trial version.
			if (TransitionScreen.game.bUseXboxLive == true)
			{
				if (Guide.IsTrialMode == true)
				{
					// Both handlers are set each time because the popup is fetched from the screen
					// system and keeps whatever an earlier caller assigned; passing null for no
					// means declining only closes the popup.
					ConfirmationPopupMenu confirmationMenu = (ConfirmationPopupMenu)TransitionScreen.game.screenSystem.GetScreen(CMAScreens.ConfirmationMenu);
					confirmationMenu.SetMessage("This item is only available in the\nfull version of the game.\n\nWould you like to purchase?");
					confirmationMenu.SetYesFunction(PurchaseGameConfirm);
					confirmationMenu.SetNoFunction(null);
					TransitionScreen.game.screenSystem.ShowPopup(CMAScreens.ConfirmationMenu);
					return;
				}
			}
			TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.OriginBookScreen);
		}

		/// <summary>
		/// Runs as the popup's yes handler, which passes in the index of the controller that made
		/// the choice.
		/// </summary>
		public void PurchaseGameConfirm(int controllerIndex)
		{
			TransitionScreen.game.AttempPurchase(controllerIndex);
		}
		public void MusicPlayerMenuItem()
		{
			TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.MusicPlayerScreen);
		}

		public void CreditsMenuItem()
		{
			TransitionScreen.game.screenSystem.ShowScreen(CMAScreens.CreditsScreen);
		}
	}
}
