/*
 * Drives one named group of doors through a single shared state: Closed, Locked, Opening, Open or
 * Closing. Every transition request needs power, and locked doors refuse to move. Open and Close
 * only request a motion. Update then moves percentOpen at doorSpeed per second and completes the
 * transition. Two static callbacks, shared by every manager, report when a group has fully opened
 * and when it starts closing.
 */
using System;
using System.Collections.Generic;

using ObmeDor.CMA.GameObjects;
using ObmeDor.Core;

namespace ObmeDor.Engine
{
    public class DoorStateManager
    {
        public delegate void DoorEvent( DoorStateManager doorStateManager );
        /// <summary>
        /// The open callback fires when a group reaches Open, either through Update or through
        /// SetOpen. The closing callback fires when closing starts, and nothing fires when a group
        /// becomes Closed.
        /// </summary>
        public static DoorEvent doorOpenCallback;
        public static DoorEvent doorClosingCallback;

        public String name;
        public DoorState doorState;
        public String keyName;
        public float doorSpeed;
        public float percentOpen; // for client side value held in here - ineffecient yeah but better than hashing for each door anim

        private List<Door> doors;
        private bool bPowered;

        public DoorStateManager(String name)
        {
            this.name = name;
            doorState = DoorState.Closed;
            doors = new List<Door>();
            // percentOpen runs from 0 to 1, so a speed of 3 moves through the full range in about
            // a third of a second.
            doorSpeed = 3;
        }

        public void SetInitalPowerState( bool bPower )
        {
            this.bPowered = bPower;
        }

        public void AddDoor(Door door)
        {
            doors.Add( door );
        }

        public void SetKeyName( String keyName )
        {
            this.keyName = keyName;
            // Giving the group a key locks it, whatever state it was in.
            doorState = DoorState.Locked;
        }

        public bool IsLocked()
        {
            return ( doorState == DoorState.Locked );
        }

        public bool UnlockDoor()
        {
            // Unlocking needs power and leaves the door Closed. A separate Open call is needed to
            // move it.
            if( bPowered && doorState == DoorState.Locked )
            {
                doorState = DoorState.Closed;
                return true;
            }

            return false;
        }

        public void PowerDoor()
        {
            if( !bPowered )
            {
                // Power can only be switched on here.
                bPowered = true;
            }
        }

        public DoorState GetState()
        {
            return doorState;
        }

        public void Open()
        {
            // Requests are ignored while the door is unpowered or locked. A door that is Closing
            // switches to Opening and continues from its current percentOpen.
            if( bPowered && doorState != DoorState.Open && doorState != DoorState.Locked )
            {
                doorState = DoorState.Opening;
            }
        }

        public void Close()
        {
            // A door that is Opening can be sent back to Closing from its current position. The
            // callback fires only when the state actually changes.
            if( bPowered && doorState != DoorState.Locked && doorState != DoorState.Closed )
            {
                doorState = DoorState.Closing;

                if( doorClosingCallback != null )
                {
                    doorClosingCallback( this );
                }
            }
        }

        /// <summary>
        /// Jumps straight to open without animating.
        /// </summary>
        public void SetOpen()
        {
            if( bPowered && doorState != DoorState.Locked && doorState != DoorState.Open )
            {
                doorState = DoorState.Open;
                percentOpen = 1.0f;

                if( doorOpenCallback != null )
                {
                    doorOpenCallback( this );
                }
            }
        }

        public void Update( float timeSeconds )
        {
            if( doorState == DoorState.Opening )
            {
                // At speed 3 with 0.1 s frames, percentOpen rises by 0.3 per frame. Starting from
                // 0 it passes 1 on the fourth frame and is clamped there.
                percentOpen += timeSeconds * doorSpeed;
                if( percentOpen >= 1.0f )
                {
                    percentOpen = 1.0f;
                    doorState = DoorState.Open;

                    if( doorOpenCallback != null )
                    {
                        doorOpenCallback( this );
                    }
                }
            }
            else if( doorState == DoorState.Closing )
            {
                percentOpen -= timeSeconds * doorSpeed;

                // Reaching Closed fires no callback, unlike reaching Open.
                if( percentOpen <= 0.0f )
                {
                    percentOpen = 0.0f;
                    doorState = DoorState.Closed;
                }
            }
        }


    }
}
