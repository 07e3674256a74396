using System;
using Microsoft.Xna.Framework;

namespace ObmeDor.Engine
{
    /// <summary>
    /// A static datatype containing assorted math functions.
    /// </summary>
    static class MathFunctions
    {
        /// <summary>
        /// Returns a new rotation angle (in radians) that is a result of
        /// trying to turn "position" to face "faceThis" from its current angle of
        /// "currentAngle", with the specified "turnSpeed" (also in radians).
        /// </summary>
        /// <param name="position"></param>
        /// <param name="faceThis"></param>
        /// <param name="currentAngle"></param>
        /// <param name="turnSpeed"></param>
        /// <returns></returns>
        public static float TurnToFace( Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Atan2 takes y first, so an angle of 0 faces +X and the angle grows toward +Y.
            float desiredAngle = (float)Math.Atan2(y, x);
            
            // Wrapping the difference makes the turn go the short way round, e.g. from 3.0 to -3.0
            // turns by about +0.28 rather than -6.0.
            float difference = WrapAngle(desiredAngle - currentAngle);
            // Limits each call to at most turnSpeed radians, so the caller controls turn rate per
            // frame.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Returns the angle expressed in radians between -Pi and Pi.
        /// </summary>
        public static float WrapAngle(float radians)
        {
            // Loops rather than a single step so angles several turns out of range still land in
            // [-Pi, Pi]; a NaN or infinite input never exits.
            while (radians < -(float)Math.PI)
            {
                radians += (float)Math.PI * 2;
            }
            while (radians > (float)Math.PI)
            {
                radians -= (float)Math.PI * 2;
            }
            return radians;
        }

        public static double DegreesToRadians(float degrees)
        {
            // Example: 90 degrees gives Pi/2, about 1.5708.
            double radians = (degrees * Math.PI) / 180.0;

            return radians;
        }

        public static double RadiansToDegrees(float radians)
        {
            double degrees = (radians * 180.0f) / Math.PI;

            return degrees;
        }

        /// <summary>
        /// Standard 2D rotation about the origin; with +Y down on screen a positive angle turns
        /// clockwise. Example: (1,0) by 90 degrees gives about (0,1).
        /// </summary>
        public static Vector2 RotateVectorAroundCenterDegrees(Vector2 vector, float degrees)
        {
            double angleInRadians = DegreesToRadians(degrees);

            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);
            double xx = (cosTheta * vector.X - sinTheta * vector.Y);
            double yy = (sinTheta * vector.X + cosTheta * vector.Y);

            return new Vector2((float)xx, (float)yy);
        }

        public static Vector2 RotateVectorAroundCenterRadians(Vector2 vector, float radians)
        {
            double cosTheta = Math.Cos(radians);
            double sinTheta = Math.Sin(radians);
            double xx = (cosTheta * vector.X - sinTheta * vector.Y);
            double yy = (sinTheta * vector.X + cosTheta * vector.Y);

            return new Vector2((float)xx, (float)yy);
        }

        /// <summary>
        /// Returns how much you should add to or subtract from "target" to reach "goal"
        /// without adding more than "maxRate" or overshooting.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="goal"></param>
        /// <param name="maxRate"></param>
        /// <returns></returns>
        public static int InterpolateValue(int target, int goal, int maxRate)
        {
            // Stays 0 when target already equals goal.
            int result = 0;

            // Example: target 10, goal 3, maxRate 5 returns -5; target 10, goal 8, maxRate 5
            // returns -2, so it never overshoots.
            int diff = Math.Abs(target - goal);

            if (maxRate > diff)
            {
                maxRate = diff;      
            }

            if (target > goal)
            {
                result -= maxRate;

            }
            else if (target < goal)
            {
                result = maxRate;
            }

            return result;
        }

        public static int InterpolateValuePercent(int start, int end, float percent)
        {
            int distance = end - start;

            // percent is not clamped, so values outside 0..1 extrapolate past start or end; the
            // cast truncates toward zero.
            int newVal = start + (int)((float)distance * percent);

            return newVal;
        }

        public static Vector2 GetVector2FromAngle(int angle)
        {
            // angle is in radians despite being an int; Sin feeds X and Cos feeds Y, so angle 0
            // gives (0,1), unlike Atan2 in TurnToFace.
            return new Vector2((float)(Math.Sin(angle)), (float)(Math.Cos(angle)));
        }

    }
}
