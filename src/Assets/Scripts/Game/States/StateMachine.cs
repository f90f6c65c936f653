/*
 * Keeps a stack of active IState objects bound to integer ids, with the top of the stack as the
 * current state. ChangeState exits and pops every active state and then pushes one. PushState
 * suspends the top and enters a new state above it, and PopState exits the top and resumes the
 * state below. Each callback receives the other state's id from the reverse dictionary, and each
 * event is raised with PreviousState set to the id of the state the event is about.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game.States
{
	public class StateMachine
	{
		Dictionary<int, IState> states;
		Stack<IState> activeStates;
		/// <summary>
		/// The reverse of states, used to report ids in callbacks and event args; every lookup
		/// throws for a state that was never bound.
		/// </summary>
		Dictionary<IState, int> statesReverseLookup;
		
		public event ChangedEventHandler OnGameStateEntered;
		public event ChangedEventHandler OnGameStateExited;
		public event ChangedEventHandler OnGameStateSuspended;
		public event ChangedEventHandler OnGameStateResumed;
		
		public delegate void ChangedEventHandler(object sender, StateEventArgs e);
		
		public StateMachine()
		{
			this.states = new Dictionary<int, IState>();
			this.activeStates = new Stack<IState>();
			this.statesReverseLookup = new Dictionary<IState, int>();
		}
		
		/// <summary>
		/// Rebinding an id or a state overwrites the earlier entry, and a state bound under two ids
		/// reports the later one.
		/// </summary>
		public void BindState(int stateId, IState state)
		{
			states[stateId] = state;
			statesReverseLookup[state] = stateId;
		}
		
		// Clears all states and changes
		public void ChangeState(int stateId)
		{
			// Just clear active states because the OnExit and crew will unbind any other states			
			while (activeStates.Count > 0)
			{
				// States exit from the top down, and each is told the id being changed to. An
				// unbound stateId throws only inside PushState, after all the active states have
				// exited.
				IState activeState = activeStates.Pop();
                activeState.OnStateExited(stateId);
				
				if (OnGameStateExited != null)
				{	
					StateEventArgs args = new StateEventArgs();
					args.PreviousState = statesReverseLookup[activeState];
					this.OnGameStateExited(this, args);
				}

			}
			
			// Now push our new state
			PushState(stateId);
		}
		
		public void PushState(int stateId)
		{
			// Get new active state
			IState newActiveState = states[stateId];
			
			// Suspend existing state
			IState suspendedState = null;
			if( activeStates.Count > 0 )
			{
				suspendedState = activeStates.Peek();
                suspendedState.OnStateSuspended(statesReverseLookup[newActiveState]);
				if (OnGameStateSuspended != null)
				{	
					StateEventArgs args = new StateEventArgs();
					args.PreviousState = statesReverseLookup[suspendedState];
					this.OnGameStateSuspended(this, args);
				}
			}
			
			// Activate new state
			activeStates.Push(newActiveState);

		    // -1 means nothing was suspended, which is always the case when PushState is called
		    // from ChangeState.
		    int suspendedStateId = -1;
             if (suspendedState != null) suspendedStateId = statesReverseLookup[suspendedState];

            newActiveState.OnStateEntered(suspendedStateId);
			
			if (OnGameStateEntered != null)
			{	
				StateEventArgs args = new StateEventArgs();
				args.PreviousState = statesReverseLookup[newActiveState];
				this.OnGameStateEntered(this, args);
			}
		}
		
		public void PopState()
		{
			// Needs at least two active states. With only one, the pop succeeds and Peek then
			// throws on the empty stack.
			IState removedState = activeStates.Pop();
			IState newState = activeStates.Peek();
				
            removedState.OnStateExited(statesReverseLookup[newState]);
			if (OnGameStateExited != null)
			{	
				StateEventArgs args = new StateEventArgs();
				args.PreviousState = statesReverseLookup[removedState];
				this.OnGameStateExited(this, args);
			}
			
			// Resume state
            newState.OnStateResumed(statesReverseLookup[removedState]);
			if (OnGameStateResumed != null)
			{
				StateEventArgs args = new StateEventArgs();
				args.PreviousState = statesReverseLookup[newState];
				this.OnGameStateResumed(this, args);
			}
		}
		
		
	}
}
