using System.Collections.Generic;

namespace ObmeDor.CMA
{
    /// <summary>
    /// A MiniMenuItem is reference held by a MiniMenu
    /// The position and name label of a MiniMenuItem item is handled by the MiniMenu class.
    /// When a MiniMenuItem is selected, it response function is called which deals with the particular menu call.
    /// </summary>
    public class MiniMenuItem
    {
        /// <summary>
        /// Invoked when the item is chosen. The left and right fields use the same shape.
        /// </summary>
        public delegate void MiniMenuSelectionFunction();      // response function prototype

        public delegate string MiniMenuNameFunction(int index);     // etc. Creates name for item based on some convention.

        string name;                                                // name to show on menu
        public int index;                                           // index of the item in the list (set by the MiniMenu)
        public MiniMenuSelectionFunction function;                  // response function for this item
        public MiniMenuSelectionFunction leftFunction;              // left response function for this item
        public MiniMenuSelectionFunction rightFunction;             // right response function for this item
        public MiniMenuNameFunction nameFunction;                   // creates name for item based on some convention
        public bool bSelectable;                                    // initially items are selectable, but maybe we want to have an item not selectable temporarily             
        
        /// <summary>
        /// index stays -1 until a MiniMenu adds the item.
        /// </summary>
        public MiniMenuItem(string name, MiniMenuSelectionFunction function)
        {
            this.name = name;
            this.function = function;
            bSelectable = true;
            index = -1;
        }

        public MiniMenuItem(string name, MiniMenuSelectionFunction function, MiniMenuNameFunction nameFunction)
        {
            this.nameFunction = nameFunction;
            this.name = name;
            this.function = function;
            bSelectable = true;
            index = -1;
        }

        /// <summary>
        /// Either argument may be null, which clears that side.
        /// </summary>
        public void SetLeftRightFunctions(MiniMenuSelectionFunction left, MiniMenuSelectionFunction right)
        {
            leftFunction = left;
            rightFunction = right;
        }

        /// <summary>
        /// With a nameFunction, the label is the name, a space and its result; "Volume" with a
        /// function returning "5" gives "Volume 5". An item not yet added passes -1.
        /// </summary>
        public string GetName()
        {
            if (nameFunction == null)
                return name;
            return name + " " + nameFunction(index);
        }
    }

    /// <summary>
    /// A MiniMenu is similar to a MenuScreen
    /// It also has a menu array of rectangular states with buttons.
    /// It maintains similarlity with a MenuScreen so that they could possibly be merged together later.
    /// </summary>
    public class MiniMenu
    {
        /// <summary>
        /// Receives the frame time so input handling can be time based.
        /// </summary>
        public delegate void ProcessInput(float timeSeconds);

        public string name;                            // identifies the MiniMenu 
        public List<MiniMenuItem> menuItems;            // list of MenuItems
        public ProcessInput inputFunction;              // determines how gamepad or keyboard controls the behavior of the mini menu

        /// <summary>
        /// parentIndex of -1 means no parent position has been recorded.
        /// </summary>
        public MiniMenu parent;                         // there is a tiny state pushdown, in case this is a child, it does not know who the menu screen is
        public int parentIndex = -1;                    // keeps track of the place of the parent index

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="menuName">Name of the minimenu</param>
        /// <param name="function">Input function which determines how you control the mini menu</param>
        public MiniMenu(string menuName, ProcessInput function)
        {
            name = menuName;
            menuItems = new List<MiniMenuItem>();
            inputFunction = function;
        }

        /// <summary>
        /// Adds reference to a MiniMenuItem
        /// </summary>
        /// <param name="item">A MiniMenuItem</param>
        public void AddMenuItem(MiniMenuItem item)
        {
            // The index is taken before the add, so it equals the item's position in menuItems;
            // the third item gets 2. Adding one item to two menus keeps only the later index.
            item.index = menuItems.Count;

            // add it
            menuItems.Add(item);

        }
    }
}
