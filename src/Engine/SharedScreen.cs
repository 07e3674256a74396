using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    /// <summary>
    /// A shared screen is a game screen that can show level of the game.
    /// Examples of shared screens would be splash screens(copyright info, company logo, menus, pause screens, etc). 
    /// The screen does not handle its own updating, it should be updated by a more important screen.  For example,
    /// the Menus are displayed during the MainScreen, so the MainScreen should be responsible for updating and managing
    /// the Menus.
    /// </summary>
    public abstract class SharedScreen
    {
        public bool bLoadBackground = false;

        public abstract void Initialize();
        public abstract void LoadContent(GameEngine game);

        public abstract bool IsTransitioning();
       
        public abstract void Reset();
        public abstract void LoadComplete();

        public abstract void SetScreen(TransitionScreen srcScreen, TransitionScreen destScreen, TransitionCompleteFunction guiTransition);

        // Update logic
        public abstract void Update(float timeSeconds);

        // Draw logic
        public abstract void Draw(SpriteBatch spriteBatch);
        /// <summary>
        /// alpha is a byte, 0..255.
        /// </summary>
        public abstract void DrawTransition(SpriteBatch spriteBatch, byte alpha);

        // The DrawLast function can be used to group up menus instead of drawing them separately.  For example,
        // when you go from MainMenu->StoreMenu->ConfirmMenu, you would want to MainMenu->StoreMenu to fade away before it hits ConfirmMenu.
        // But, if you go from MainMenu->QuitMenu->ConfirmMenu, you would want them to fade away to the left - because it was a ConfirmMenu in both cases.
        public abstract void DrawLast(SpriteBatch spriteBatch);
    }
}
