/*
 * Event data holding one state id, filled in by StateMachine for its events.
 */
using System;

namespace Game.States
{
	public class StateEventArgs : EventArgs
	{
		public int PreviousState;
	}
}
