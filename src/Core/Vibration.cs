/*
 * Drives one gamepad's rumble motors through deferred requests. SetVibration and ClearVibration
 * only record what to do, and Update applies it, with a clear taking priority over a pending
 * start. Both requests are ignored while UseVibration is false. After a start has been applied,
 * later Update calls add the passed seconds to a timer and stop the motors once it reaches the
 * requested time.
 */
using ObmeDor.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ObmeDor.Core
{
    public class Vibration
    {
        bool bUseVibration = false;

        PlayerIndex playerIndex;
        float vibTimer;
        float vibTimeout;
        bool bPendingVibration = false;
        bool bClearVibration = false;

        float pendingLowFreq;
        float pendingHighFreq;

        public Vibration(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            // Stops the motors at construction, so the controller starts silent.
            Reset();
        }

        public bool UseVibration
        {
            get { return bUseVibration; }
            set { bUseVibration = value; }
        }

        public void Reset()
        {
            vibTimer = 0.0f;
            vibTimeout = 0.0f;
            GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
        }

        public void ClearVibration()
        {
            if (bUseVibration)
            {
                bClearVibration = true;
            }
        }

        /// <summary>
        /// Start vibration for the specified time period
        /// </summary>
        public void SetVibration(float lowFreq, float highFreq, float time)
        {
            if (bUseVibration)
            {
                // A new request restarts the timer and replaces any running one; a time of zero or
                // less leaves the motors on until cleared, since Update only times out positive
                // values.
                vibTimer = 0;
                vibTimeout = time;
                pendingLowFreq = lowFreq;
                pendingHighFreq = highFreq;
                bPendingVibration = true;
            }
        }

        public void Update(float totalSeconds)
        {
            if (bClearVibration)
            {
                vibTimer = 0.0f;
                vibTimeout = 0.0f;
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                bClearVibration = false;
                bPendingVibration = false;
                return;
            }
            if (bPendingVibration)
            {
                // Applying a start returns early, so timing begins on the next call; with a time
                // of 0.5 and 0.25 passed per call, the motors stop two calls after being started.
                GamePad.SetVibration(playerIndex, pendingLowFreq, pendingHighFreq);
                bPendingVibration = false;
                return;
            }

            if (vibTimeout > 0.0f)
            {
                vibTimer += totalSeconds;

                if (vibTimer >= vibTimeout)
                {
                    GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                    vibTimeout = 0.0f;
                }
            }
        }
    }

}
