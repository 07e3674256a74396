using System;
using Microsoft.Xna.Framework;
namespace ObmeDor.Engine
{

	/// <summary>
	/// Holds the source or destination rectangle of a transition.
	/// </summary>
	[Serializable]
	public struct TargetRect
	{
		public Rectangle rect;
	}

	/// <summary>
	/// Simple tuple struct for holding information related to transitions.  
	/// </summary>
	[Serializable]
	public struct TransitionData
	{
		/// <summary>
		/// The target rectangle tuple struct for holding either source or destination rectangle information.
		/// </summary>
		public TargetRect targetRect;

		/// <summary>
		/// Whether or not a transition is occuring.
		/// </summary>
		public bool bActive;

		/// <summary>
		/// The source transition screen.
		/// </summary>
		public TransitionScreen prevScreen;

		/// <summary>
		/// The destination transition screen.
		/// </summary>
		public TransitionScreen nextScreen;

		/// <summary>
		/// The function to call when the transition has completed.
		/// </summary>
		public TransitionCompleteFunction transitionCompleteFunc;

	} // end struct TransitionData

	/// <summary>
	/// Simple tuple struct for holding internal transition value information.
	/// </summary>
	public struct TransitionDataPrivate
	{
		/// <summary>
		/// The current value.
		/// </summary>
		public float value;

		/// <summary>
		/// The start time.
		/// </summary>
		public float startTime;

		/// <summary>
		/// The start value.
		/// </summary>
		public float startValue;

		/// <summary>
		/// The current time.
		/// </summary>
		public float currTime;

		/// <summary>
		/// The end value.
		/// </summary>
		public float endValue;

		/// <summary>
		/// The end time.
		/// </summary>
		public float endTime;

		/// <summary>
		/// The transition direction.
		/// </summary>
		public ETransitionType direction;
	} // end struct TransitionDataPrivate
} // end namespace ObmeDor.Engine
