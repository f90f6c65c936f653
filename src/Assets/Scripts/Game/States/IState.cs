namespace Game.States
{
	public interface IState
	{
		void OnStateEntered(int fromState);
		void OnStateExited(int toState);
		void OnStateSuspended(int toState);
		void OnStateResumed(int fromState);
	}
}
