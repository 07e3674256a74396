using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ObmeDor.Core;



namespace ObmeDor.Engine
{
    /// <summary>
    /// Translates XBox360 input for up to 4 players to arena game
    /// specific commands and game state. Used GamePadState's internally.
    /// To update gamestate call Update() periodically, e.g. Update(Time gameTime)
    /// </summary>
    public class GameInput
    {
        public const int MaxInputs = 4;

        /// <summary>
        /// The stick must pass 75 percent of its travel to count as a menu step, so small drifts do
        /// not move menus.
        /// </summary>
        private const float deadZone = 0.75f;

        /// <summary>
        /// Indexed by PlayerIndex 0..3; entries are default (disconnected) states until the first
        /// Update.
        /// </summary>
        public readonly GamePadState[] currentGamePadState;
        public readonly GamePadState[] previousGamePadState;

        public GameInput()
        {
            currentGamePadState = new GamePadState[MaxInputs];
            previousGamePadState = new GamePadState[MaxInputs];
        }


        #region General Menu Input

        public bool MenuUp
        {
            // Menu properties accept input from any of the four pads.
            get { return IsNewButtonPress(Buttons.DPadUp) || LeftThumbstickUp(); }
        }

        public bool MenuDown
        {
            get { return IsNewButtonPress(Buttons.DPadDown) || LeftThumbstickDown(); }
        }

        public bool MenuLeft
        {
            get { return IsNewButtonPress(Buttons.DPadLeft) || LeftThumbstickLeft(); }
        }

        public bool MenuRight
        {
            get { return IsNewButtonPress(Buttons.DPadRight) || LeftThumbstickRight(); }
        }

        public bool MenuSelect
        {
            // Start selects as well as A, so the same Start press also satisfies PauseGame;
            // screens must check in the right order.
            get { return IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start); }
        }

        public bool MenuCancel
        {
            get { return IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back); }
        }

        public bool PauseGame
        {
            get { return IsNewButtonPress(Buttons.Back) || IsNewButtonPress(Buttons.Start); }
        }

        #endregion General Menu Input


        #region Updates

        /// <summary>
        /// Reads the latest state of the GamePad and sets input to the engine.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                // Copying current to previous before reading is what makes the "new press" checks
                // work; calling Update twice in one frame loses presses.
                previousGamePadState[tempPlayer] = currentGamePadState[tempPlayer];
                currentGamePadState[tempPlayer] = GamePad.GetState((PlayerIndex)tempPlayer);
            }
        }

        #endregion Updates


        /// <summary>
        /// Static list for all possible Xbox buttons.
        /// Used for checking if any button was pressed.
        /// </summary>
        public static List<Buttons> ButtonArray = Core.Core.GetValuesList<Buttons>();


        /// <summary>
        /// Returns true if button was pressed for any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                if (IsNewButtonPress(button, (PlayerIndex)tempPlayer))
                {
                    return true;
                }
            }

            return false;
        }


        #region Thumb Stick


        /// <summary>
        /// Checks for a "menu left" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickLeft(int playerIndex)
        {
            // Has the player cycled to the left?
            GamePadThumbSticks currentThumbSticks = currentGamePadState[playerIndex].ThumbSticks;

            // Fires only on the frame the stick crosses the dead zone, so holding the stick gives
            // a single step, not repeats.
            if (currentThumbSticks.Left.X <= -deadZone)
            {
                if (previousGamePadState[playerIndex].ThumbSticks.Left.X > -deadZone)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu right" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickRight(int playerIndex)
        {
            // Has the player cycled to the right?
            GamePadThumbSticks currentThumbSticks = currentGamePadState[playerIndex].ThumbSticks;

            if (currentThumbSticks.Left.X >= deadZone)
            {
                if (previousGamePadState[playerIndex].ThumbSticks.Left.X < deadZone)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu down" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickDown(int playerIndex)
        {
            // Has the player cycled down?
            GamePadThumbSticks currentThumbSticks = currentGamePadState[playerIndex].ThumbSticks;

            if (currentThumbSticks.Left.Y <= -deadZone)
            {
                if (previousGamePadState[playerIndex].ThumbSticks.Left.Y > -deadZone)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu up" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickUp(int playerIndex)
        {
            // Has the player cycled up?
            GamePadThumbSticks currentThumbSticks = currentGamePadState[playerIndex].ThumbSticks;

            if (currentThumbSticks.Left.Y >= deadZone)
            {
                if (previousGamePadState[playerIndex].ThumbSticks.Left.Y < deadZone)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for a "menu left" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickLeft()
        {
            // Stops at the first player that moved, so at most one step is reported per frame even
            // if several pads move.
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                if (LeftThumbstickLeft(tempPlayer))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu right" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickRight()
        {
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                if (LeftThumbstickRight(tempPlayer))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu down" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickDown()
        {
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                if (LeftThumbstickDown(tempPlayer))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks for a "menu up" event using left thumbstick.
        /// </summary>
        public bool LeftThumbstickUp()
        {
            for (int tempPlayer = 0; tempPlayer < MaxInputs; ++tempPlayer)
            {
                if (LeftThumbstickUp(tempPlayer))
                {
                    return true;
                }
            }

            return false;
        }


        #endregion Thumb Stick


        /// <summary>
        /// Helper for checking if a button was newly pressed during this
        /// update. The playerIndex parameter specifies which player
        /// to read input for.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex)
        {
            // True only on the first frame a button is held; a press and release between two
            // updates is missed.
            return currentGamePadState[(int)playerIndex].IsButtonDown(button) && 
                   previousGamePadState[(int)playerIndex].IsButtonUp(button);
        }


        /// <summary>
        /// Helper for checking if a button was newly pressed during this
        /// update. The playerIndex parameter specifies which player
        /// to read input for.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, int playerIndex)
        {
            return IsNewButtonPress(button, (PlayerIndex)playerIndex);
        }


    }
}
