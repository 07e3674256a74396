using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.Engine
{
    /// <summary>
    /// Class that contains a menu item.
    /// Consists of a name, a selectable boolean, and a function delegate that the QuickMenu will call when this menu item is selected using some control key (handled in QuickMenu!).
    /// </summary>
    public class QuickMenuItem
    {
        public String name;
        public MenuSelectionFunction function;
        public MenuSelectionFunction leftFunction;
        public MenuSelectionFunction rightFunction;
        /// <summary>
        /// If a menu item is not selectable, then you cannot select it and invoke its event.
        /// </summary>
        public bool bSelectable;

        /// <summary>
        /// Callbacks take no arguments and return nothing, so any state they need has to come
        /// through a closure.
        /// </summary>
        public delegate void MenuSelectionFunction();

        /// <summary>
        /// Only the main selection callback is set here; the left and right callbacks stay null
        /// until they are assigned, so callers must check them before invoking.
        /// </summary>
        public QuickMenuItem(String name, MenuSelectionFunction function)
        {
            this.name = name;
            this.function = function;
            this.bSelectable = true;
        }
    }
}
