/*
 * Holds the GameManager, but all four state callbacks are empty, so entering, leaving, suspending
 * or resuming this state changes nothing.
 */
namespace Game.States
{
    public class BuyDLCState : IState
    {
        private GameManager gameManager;

        public BuyDLCState(GameManager manager)
        {
            gameManager = manager;
        }

        public void OnStateEntered(int fromState)
        {

        }


        public void OnStateExited(int toState)
        {

        }

        public void OnStateSuspended(int toState)
        {

        }

        public void OnStateResumed(int toState)
        {

        }
    }
}
