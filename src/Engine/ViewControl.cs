using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace ObmeDor.Engine
{
    /// <summary>
    /// Static view and aiming state shared across the game. The static constructor sets defaults,
    /// and Update toggles them from gamepad button presses.
    /// </summary>
    public static class ViewControl
    {
        public static bool bIsoMode;                // are we in isometric mode?

        public static float isoAngleDegrees;        // the iso angle to rotate objects.  This is usually 45 degrees, but in real 3DSMax scene the angle is about 33 degrees but it is hard to match though with drawn sprites so I changed it
        public static float isoAngleRadians;        // the radians value of the above angle
        public static float isoAngleRadiansTarget;
        public static bool bAllowModeChanges;       // do we allow the player to chage the view mode?
        public static bool bAllowRotations;         // can we rotate the iso view?
        public static bool bOverhead;               // are we overhead?
        public static bool bViewAngleChanged;       // has the view changed?
        
        public static bool bSingleStickControl;     // are we using a single stick orientation control?
        public static bool b8WayAiming;             // are we aming in 8 directions?

        public static bool bCenterOnPlayer;         // centers the view on the player, otherwise it uses a font position.
        public static bool bConstrainToMap;         // constrains the view to only show the map, and not anything outside the map bounds

        /// <summary>
        /// Degrees are set at construction. Radians stay 0 until InitRotArray fills them with the
        /// negated angle, so 45 stores about -0.785.
        /// </summary>
        public struct RotArray
        {
            public float degrees;
            public float radians;

            public RotArray(float d)
            {
                degrees = d;
                radians = 0; 
            }
        }

        public static int rotIndex;                 // index into the rot values array
        public static RotArray[] rotArray;
     
        public static bool bFitEntireMap;           // if true, this will fit the entire map into view
        public static bool bScaleToMap;             // if true, this will scale the view to the map size
        public static Vector2 minProjSize;          // if we have fit to map, this values override the projectionSize and also make it so projectionSize is read only
        public static Vector2 defProjSize;          // projection the game with we were designed for  
        public static Vector2 projectionSize;       // projection of the game in pixels, this is current width and height of the screen.

        public static float movingObjectAngle;
        public static bool bWireframe;

        /// <summary>
        /// InitRotArray must run first because the next lines read rotArray[rotIndex]. rotIndex is
        /// still 0 there, so the angle is briefly 0 until SetRotIndex(2) below.
        /// </summary>
        static ViewControl()
        {
            InitRotArray();
            bAllowModeChanges = false;
            bAllowRotations = false;

            bIsoMode = true;
            isoAngleDegrees = rotArray[rotIndex].degrees;             // sets the iso angle in degrees.
            isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
            isoAngleRadians = isoAngleRadiansTarget;
            bOverhead = false;
            bSingleStickControl = false;
            b8WayAiming = false;

            bViewAngleChanged = true;
            bCenterOnPlayer = true;
            bConstrainToMap = true;

            bFitEntireMap = false;
            
            bWireframe = false;

            // After this, isoAngleDegrees is 45 and isoAngleRadians is about +0.785, the opposite
            // sign to rotArray[2].radians.
            SetRotIndex(2);

            movingObjectAngle = -MathHelper.PiOver2;

            projectionSize = new Vector2(1280, 720);                   // projection size is the size  of the window
            minProjSize = new Vector2(1280, 720);
            defProjSize = new Vector2(1280, 720);
        }

        private static void InitRotArray()
        {
            rotArray = new RotArray[4];
            rotArray[0] = new RotArray(0);
            rotArray[1] = new RotArray(30);
            rotArray[2] = new RotArray(45);
            rotArray[3] = new RotArray(90);

            for (int i = 0; i < ViewControl.rotArray.Length; i++)
            {
                float deg = rotArray[i].degrees;
                // The negated angle is stored, so these radians run opposite to the ones
                // SetRotIndex computes from the same degrees.
                ViewControl.rotArray[i].radians = (float)MathFunctions.DegreesToRadians(-deg);
            }
        }
        /// <summary>
        /// Snaps both the current and the target radians, so there is no gradual turn from the old
        /// angle.
        /// </summary>
        private static void SetRotIndex(int index)
        {
            rotIndex = index;                           
            isoAngleDegrees = rotArray[index].degrees;    // sets the iso angle in degrees.
            isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
            isoAngleRadians = isoAngleRadiansTarget;
        }

        /// <summary>
        /// Every toggle fires only on the frame a button goes from released to pressed, so holding
        /// it changes nothing further. Mode buttons are read only while bAllowModeChanges is set.
        /// </summary>
        public static void Update(GamePadState currentGamePadState, GamePadState previousGamePadState)
        {
            if (bAllowModeChanges)
            {
                if (currentGamePadState.Buttons.X == ButtonState.Pressed && previousGamePadState.Buttons.X == ButtonState.Released)
                {
                    bSingleStickControl = !bSingleStickControl;
                }
                if (currentGamePadState.Buttons.Y == ButtonState.Pressed && previousGamePadState.Buttons.Y == ButtonState.Released)
                {
                    b8WayAiming = !b8WayAiming;
                }
                if (currentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B == ButtonState.Released)
                {
                    // Cycles through 0, 30, 45 and 90 degrees, wrapping from index 3 back to 0.
                    rotIndex++;
                    if (rotIndex >= rotArray.Length)
                        rotIndex = 0;
                    SetRotIndex(rotIndex);

                    bViewAngleChanged = true;
                }
                if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadState.Buttons.LeftShoulder == ButtonState.Released)
                {
                    bIsoMode = !bIsoMode;
                    bViewAngleChanged = true;
                }
                if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed)
                {
                    if (previousGamePadState.Buttons.RightShoulder == ButtonState.Released)
                    {
                        bOverhead = !bOverhead;
                        bViewAngleChanged = true;
                    }
                }
            }

            // Rotation is allowed only in isometric mode, not overhead, and only when
            // bAllowRotations is set.
            if (bOverhead == false && bIsoMode && bAllowRotations)
            {
                if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released)
                {
                    // Up and Down set absolute angles and also snap isoAngleRadians. Right and
                    // Left change only the target and leave isoAngleRadians at its old value.
                    isoAngleDegrees = 45;
                    isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
                    isoAngleRadians = isoAngleRadiansTarget;
                    bViewAngleChanged = true;
                }
                if (currentGamePadState.DPad.Right == ButtonState.Pressed && previousGamePadState.DPad.Right == ButtonState.Released)
                {
                    // The degrees are not wrapped, so repeated presses go past 360 or below 0. For
                    // example, 45 plus four presses gives 405.
                    isoAngleDegrees += 90;
                    isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
                    bViewAngleChanged = true;
                }

                if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released)
                {
                    isoAngleDegrees = 225;
                    isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
                    isoAngleRadians = isoAngleRadiansTarget;
                    bViewAngleChanged = true;
                }
                if (currentGamePadState.DPad.Left == ButtonState.Pressed && previousGamePadState.DPad.Left == ButtonState.Released)
                {
                    isoAngleDegrees -= 90;
                    isoAngleRadiansTarget = (float)MathFunctions.DegreesToRadians(isoAngleDegrees);
                    bViewAngleChanged = true;
                }
            }
        }
    
    }
}
