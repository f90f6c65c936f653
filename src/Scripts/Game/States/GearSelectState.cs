/*
 * Moves the camera into the gear-selection view. Entering resets the track manager, puts the
 * character into gear select and starts its yawn countdown. It then replaces any running camera
 * tweens with 0.4-second linear moves to a fixed position and rotation. Exiting only takes the
 * character out of gear select.
 */
using Holoville.HOTween;
using System.Linq;
using UnityEngine;

namespace Game.States
{
    public class GearSelectState : IState
    {
        private GameManager gameManager;
        public float yawnTimer;

        public GearSelectState(GameManager manager)
        {
            gameManager = manager;
        }

        public void OnStateEntered(int fromState)
        {
            gameManager.trackManager.Reset();

            gameManager.PlayerCharacter.EnterGearSelect();
            gameManager.PlayerCharacter.StartYawnCountdown();

            //smooth transition from low to closer view
            HOTween.Kill(gameManager.FollowCamera.transform);
            HOTween.To(gameManager.FollowCamera.transform, 0.4f,
               new TweenParms()
               .Prop("position", new Vector3(0f, 2.5f, 0.5f))
               .Ease(EaseType.Linear));
            // Uses the same 0.4-second linear timing as the position tween, so both finish
            // together.
            HOTween.To(gameManager.FollowCamera.transform, 0.4f,
                        new TweenParms()
                        .Prop("rotation", Quaternion.Euler(6.8f, 180f, 0f))
                        .Ease(EaseType.Linear));
        }

        public void OnStateExited(int toState)
        {
            gameManager.PlayerCharacter.ExitGearSelect();
        }

        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }
    }
}
