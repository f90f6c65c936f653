/*
 * Prepares the first play session. It records the camera's current transform as its starting
 * position and resets the camera, hooks GameManager handlers to the character's track-segment and
 * coin events, and moves the character to Standing, whose first entry creates the player's
 * locomotion and view. Nothing here unsubscribes those handlers, so each further entry would add
 * another copy of each.
 */
using Global;
using UnityEngine;

namespace Game.States
{
    public class LoadingState : IState
    {
        private GameManager gameManager;

        public LoadingState(GameManager manager)
        {
            gameManager = manager;
        }

        public void OnStateEntered(int fromState)
        {
            gameManager.FollowCamera.SetStartingPosition(
                gameManager.FollowCamera.transform.position, gameManager.FollowCamera.transform.eulerAngles);
            gameManager.FollowCamera.Reset();

            gameManager.PlayerCharacter.OnEnteredNewTrackSegment += gameManager.HandleOnEnteredNewTrackSegment;
            gameManager.PlayerCharacter.OnCoinCollected += gameManager.HandleOnCoinCollected;
            gameManager.PlayerCharacter.ChangeState(CharacterState.Standing);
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
