using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ObmeDor.Engine
{
    // direction of a transition
    public enum ETransitionType
    {
        In,
        Out
    }

    // called when a transition has finished
    public delegate void TransitionCompleteFunction();


    //-------------------------------------
    // LevelFlagType
    //-------------------------------------
    // identities different types of level flags
    public enum LevelFlagType
    {
        /// <summary>
        /// Kind of value a level flag holds.
        /// </summary>
        Boolean,
        Int,
        Text
    }

    //-------------------------------------
    // TriggerIDs
    //-------------------------------------
    // identities different types of triggers
    public enum TriggerType
    {
        Door,
    }

    //-------------------------------------
    // SystemWarning
    //-------------------------------------
    public enum SystemWarning
    {
        StorageDeviceDeclined,
        StorageDeviceDisconnected,
        NotSignedIn,
        NoPermissionsToPurchase,
        ControllersDisconnected
    }
}
