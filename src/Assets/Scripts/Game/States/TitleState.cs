/*
 * Sets up the title screen. It turns on snow, turns off depth of field, and resets the track, the
 * camera and the player's idle. It then eases the camera into a fixed title pose.
 */
using DarkTonic.MasterAudio;
using Holoville.HOTween;

using UnityEngine;

namespace Game.States
{
	public class TitleState : IState
	{
		GameManager gameManager;

		public TitleState(GameManager manager)
		{
			this.gameManager = manager;
		}
		
		PlaySoundResult result;
		static bool alreadyStarted = false;
		public void OnStateEntered(int fromState)
		{
            gameManager.FollowCamera.SnowParticles.gameObject.SetActive(true);
            gameManager.FollowCamera.DepthOfFieldEffect.enabled = false; 

            this.gameManager.trackManager.Reset();
			// Starts the idle yawn that PlayingGameState stops when it is entered.
			this.gameManager.PlayerCharacter.StartYawnCountdown();

			this.gameManager.FollowCamera.GetComponent<Camera>().enabled = true;
            gameManager.FollowCamera.Reset();
            gameManager.PlayerCharacter.PlayCheckout();

            // Both tweens share the 0.3-second delay and duration, so the position (0, 3, 3) and
            // the rotation of 1.73 degrees pitch and 180 degrees yaw arrive together.
            HOTween.To(gameManager.FollowCamera.transform,
                       .3f,
                       new TweenParms()
                       .Prop("position", new Vector3(0f, 3f, 3f))
                       .Ease(EaseType.EaseInQuad)
                       .Delay(.3f)
                       );

            HOTween.To(gameManager.FollowCamera.transform,
                       .3f,
                       new TweenParms()
                       .Prop("rotation", Quaternion.Euler(1.73f, 180f, 0f))
                       .Ease(EaseType.EaseInQuad)
                       .Delay(.3f)
                       );
        }
		
		/// <summary>
		/// Nothing is undone on exit; PlayingGameState turns the snow off again itself.
		/// </summary>
		public void OnStateExited(int toState)
		{

		}
		public void OnStateSuspended(int toState)
		{

		}
		public void OnStateResumed(int toState)
		{

		}

		public void OnLogoStingerComplete()
		{
            MasterAudio.PlaySound("Music.TitleAndGear");
        }
	}
}
