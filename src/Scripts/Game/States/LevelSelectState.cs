/*
 * Moves the camera into the level-selection view and manages depth of field on one class of
 * device. Entering starts the yawn countdown, replaces camera tweens with an 0.8-second position
 * move and a 0.4-second rotation move, and plays the idle animation. On Apple devices outside
 * low-performance mode it enables depth of field and tweens focalDistance to 0. Exiting tweens
 * focalDistance back to 12 and disables the effect when done, then builds the starting tracks.
 */
using Holoville.HOTween;
using System.Linq;
using UnityEngine;

namespace Game.States
{
    public class LevelSelectState : IState
    {
        private GameManager gameManager;

        public LevelSelectState(GameManager manager)
        {
            gameManager = manager;
        }

        public void OnStateEntered(int fromState)
        {
            gameManager.PlayerCharacter.StartYawnCountdown();

            //smooth transition from close to higher view
            HOTween.Kill(gameManager.FollowCamera.transform);
            HOTween.To(gameManager.FollowCamera.transform, 0.8f,
               new TweenParms()
               .Prop("position", new Vector3(-.02f, 2.79f, 4.25f))
               .Ease(EaseType.Linear));
            // Rotation finishes in 0.4 seconds while position takes 0.8, so the camera reaches its
            // final angle before its final position.
            HOTween.To(gameManager.FollowCamera.transform, 0.4f,
                        new TweenParms()
                        .Prop("rotation", Quaternion.Euler(-3f, 180f, 0f))
                        .Ease(EaseType.Linear));

            // The same condition guards the exit tween, so depth of field is only disabled on
            // devices where it was enabled here.
            if (!Config.LowPerformanceMode && Config.Device == Global.PhoneType.Apple)
            {
                gameManager.FollowCamera.DepthOfFieldEffect.enabled = true;
                HOTween.To(gameManager.FollowCamera.DepthOfFieldEffect, 1f,
                   new TweenParms()
                   .Prop("focalDistance", 0)
                   .Ease(EaseType.Linear));
            }

            gameManager.PlayerCharacter.PlayLevelSelectIdle();
        }

        /// <summary>
        /// Passed as the OnComplete callback of the exit tween, so the effect turns off only after
        /// focalDistance reaches 12.
        /// </summary>
        public void DisableDepthOfField()
        {
            gameManager.FollowCamera.DepthOfFieldEffect.enabled = false;
        }

        public void OnStateExited(int toState)
        {
            if (!Config.LowPerformanceMode && Config.Device == Global.PhoneType.Apple)
            {
                HOTween.To(gameManager.FollowCamera.DepthOfFieldEffect, 0.2f,
                new TweenParms()
                .Prop("focalDistance", 12)
                .Ease(EaseType.Linear)
                .OnComplete(DisableDepthOfField));
            }

            // Runs on every exit, after the depth-of-field tween has only been started, not
            // finished.
            gameManager.BuildStartingTracks();
        }

        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }
    }
}
