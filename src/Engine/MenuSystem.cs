/*
 * Menu page controller with page show and hide, a whole-menu hide, and per-frame update and draw
 * calls; none of these methods changes bVisible or any other state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;


namespace ObmeDor.Engine
{
    public class MenuSystem
    {
        /// <summary>
        /// Protected, so only subclasses read or set it.
        /// </summary>
        protected bool bVisible;

        public MenuSystem()
        {
        }

        public void ShowPage(string pageName)
        {
        }

        public void HidePage(string pageName)
        {
        }

        public void Hide()
        {
        }

        public void Update(float timeSeconds)
        {
        }

        public void Draw(float timeSeconds)
        {
        }
    }
}
