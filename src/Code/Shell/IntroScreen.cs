/*
 * Plays the launch movie full screen after a short delay, then removes itself.
 */
using System.Collections;
using UnityEngine;

namespace Shell 
{
	public class IntroScreen : MonoBehaviour
	{
		void Start()
		{
			string videoAssetName = "LaunchAnimation.mov";
			StartCoroutine(PlayVideoCoroutine(videoAssetName));
		}

		private IEnumerator PlayVideoCoroutine(string videoPath)
		{
			yield return new WaitForSeconds(0.1f);
			Handheld.PlayFullScreenMovie(videoPath, Color.white, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
			yield return new WaitForEndOfFrame();
			// Destroying the game object ends this component and its coroutine.
			Exit();
		}

		private void Exit()
		{
			Destroy(gameObject);
		}
	}
}
