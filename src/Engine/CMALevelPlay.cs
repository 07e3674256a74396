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

	// this structure holds all of our transition data
	public struct TransitionData
	{
		/// <summary>
		/// Whether a transition is running.
		/// </summary>
		public bool	bActive;
                /// <summary>
                /// Called when the transition finishes.
                /// </summary>
                public TransitionCompleteFunction transitionCompleteFunc;
	};

    // this structure holds all of our "private" transition data
	public struct TransitionDataPrivate
	{
		/// <summary>
		/// Runs from startValue to endValue as currTime moves toward endTime, with value holding
		/// the current result.
		/// </summary>
		public	ETransitionType direction;
		public	float			endTime;
		public	float			currTime;
		public	float			value;
		public	float			startValue;
		public	float			endValue;
	};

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
