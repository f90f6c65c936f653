/*
 * Runs the crash sequence and returns the game to the title staging area. Entering locks the
 * follow camera at a fixed distance and height, shakes it, clears the view to the player and
 * switches from the game-loop music to the title music. It then tweens CrashTimer from 0 to 1 over
 * 3.5 seconds, and the tween's step completion calls CrashCompleteCallback. That callback stands
 * the player back up, changes game state and rebuilds the starting tracks. Exiting restores time
 * scale and dynamic camera scaling and resets the camera and track manager.
 */
using Global;
using Holoville.HOTween;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Game.States
{
    public class PlayerCrashState : IState
    {
        private GameManager gameManager;
        /// <summary>
        /// Public because HOTween finds it by the name "CrashTimer"; renaming the field breaks the
        /// tween, and with it the return to the title area.
        /// </summary>
        public float CrashTimer;

        public PlayerCrashState(GameManager manager)
        {
            gameManager = manager;
        }

        public void OnStateEntered(int fromState)
        {

            gameManager.FollowCamera.AllowDynamicCameraScaling = false;
            gameManager.FollowCamera.distance = -6f;
            gameManager.FollowCamera.height = 4f;
            gameManager.FollowCamera.ActiveShake();

            gameManager.FollowCamera.ClearOutViewToPlayer(gameManager.PlayerCharacter.GetPosition());

            // Reset to 0 on each entry so every crash tweens over the full 0 to 1 range.
            CrashTimer = 0;

            MasterAudio.StopAllOfSound("Music.GameLoop");
            MasterAudio.PlaySound("Music.TitleAndGear");

            HOTween.To(this, 3.5f,
               new TweenParms()
               .Prop("CrashTimer", 1)
               .OnStepComplete(CrashCompleteCallback));
        }

        public void DisableDepthOfField()
        {
        }

        public void CrashCompleteCallback()
        {
            gameManager.PlayerCharacter.ChangeState(CharacterState.Standing);
            gameManager.ChangeGameState(GameState.TitleStagingArea);
            gameManager.FollowCamera.transform.position = Vector3.zero;
            gameManager.BuildStartingTracks();
            gameManager.FollowCamera.GetComponent<Camera>().fieldOfView = 42f;
        }

        public void ResetPosition()
        {

        }

        public void OnStateExited(int toState)
        {
            // Time scale is forced back to 1 whatever value was set during the crash.
            Time.timeScale = 1;
            gameManager.FollowCamera.AllowDynamicCameraScaling = true;
            gameManager.FollowCamera.StopFollowingPlayer();
            gameManager.FollowCamera.GetComponent<Camera>().fieldOfView = 42f;

            gameManager.FollowCamera.Reset();
            gameManager.trackManager.Reset();
        }

        public void OnStateSuspended(int toState)
        {
        }

        public void OnStateResumed(int toState)
        {
        }
    }
}
