/*
 * Runs the options/pause modal: it animates in, switches its art between options and pause by
 * inGame, and toggles the MasterAudio mixer mute. It can clear saved data and slide the
 * leaderboard or credits panel in place of the options panel. Closing animates out, unpauses the
 * game and pops the screen once the slide-out tween finishes.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using MivoVel;

namespace Shell
{
	public class OptionsScreen : MonoBehaviour {
		
		public const string OPTIONS_SKATEBOARD = "optionsModalWindow";
		public const string PAUSE_SKATEBOARD = "pauseModalWindow";
		public const string OPTIONS_TITLE = "optionsTitle";
		public const string PAUSE_TITLE = "pauseTitle";
		
		/// <summary>
		/// Opened in the device's browser by OnShowTrustELink through Application.OpenURL.
		/// </summary>
		public const string TRUST_E_LINK = "http://content.truste.com/certified-policy/mobile/app/en/skatepark-app.example/";
		
		public UISprite background;
		public UIToggle audioToggle;
		public UISprite optionsPanel;
		public UISprite leaderboardPanel;
		public UISprite creditsPanel;
		public UISprite optionsPanelHeadline;
		public UISprite leaderboardPanelHeadline;
		public UISprite creditsPanelHeadline;
		
		private bool _inGame;
		
		public AudioSource SoundIsOffClip;
		
		void Start () {
			
			// Sets the toggle to match a mixer that is already muted.
			if (MasterAudio.MixerMuted) {
				audioToggle.value = false;
			}
			
			ShellManager.Instance.animationHelper.AnimateModalInTop(optionsPanel, 0.15f);
			ShellManager.Instance.animationHelper.AnimateFadeIn(background, 0.0f);
			ShellManager.Instance.animationHelper.AnimatePulse(optionsPanelHeadline, 0.35f);
		}
		
		public void OnShowTrustELink()
		{
			Application.OpenURL(TRUST_E_LINK);
		}
		
		/// <summary>
		/// DeleteAll wipes every PlayerPrefs key, including the ticket and collectible counts the
		/// level select reads. AchievementManager is then asked to refresh its achievement status.
		/// </summary>
		public void ClearData() {	
			MasterAudio.PlaySound("VO.ClearAllData");

			PlayerPrefs.DeleteAll();
			Global.AchievementManager.RefreshAchievementStatusAfterCacheClear();
		
		}
		
		/// <summary>
		/// Setting this swaps the panel and headline sprites between pause art (true) and options
		/// art (false).
		/// </summary>
		public bool inGame {
			get { return _inGame; }
			set {
				_inGame = value;
				if(_inGame) {
					optionsPanel.spriteName = PAUSE_SKATEBOARD;
					optionsPanelHeadline.spriteName = PAUSE_TITLE;
				} else {
					optionsPanel.spriteName = OPTIONS_SKATEBOARD;
					optionsPanelHeadline.spriteName = OPTIONS_TITLE;
				}
			}
		}

		public void ToggleAudio()
		{
			StartCoroutine(ToggleAudio_Coroutine());
		}

		/// <summary>
		/// -1 until the coroutine first runs. After that it holds 1 or 0 from the mixer state seen
		/// on that first run.
		/// </summary>
		int isMixerMuted = -1;
		IEnumerator ToggleAudio_Coroutine()
		{
			// The first call only records the mute state and returns without toggling; every later
			// call flips MixerMuted.
			if(isMixerMuted < 0)
			{
				isMixerMuted = MasterAudio.MixerMuted ? 1 : 0;
				yield break;
			}
			
			if(!MasterAudio.MixerMuted)
			{
				// Both sounds start before the mixer is muted, and on unmute the mixer is unmuted
				// before the button and voice sounds play.
				MasterAudio.PlaySound("SFX.CloseButton");
				SoundIsOffClip.Play();
				MasterAudio.MixerMuted = true;
			}
			else 
			{
				SoundIsOffClip.Stop();
				MasterAudio.MixerMuted = false;
				MasterAudio.PlaySound("SFX.GeneralButton");
				AudioSystem.PlaySound("VO", "VO.OptionsScreen.SoundOnButton");
			}
		}
		
		public void OnLeaderboardPress() {
			// The leaderboard panel is placed at the options panel's current position before the
			// swap animations run; OnLeaderboardClose does the reverse.
			leaderboardPanel.transform.localPosition = optionsPanel.transform.localPosition;
			ShellManager.Instance.animationHelper.AnimateModalOutTop(optionsPanel);
			ShellManager.Instance.animationHelper.AnimateModalInLeft(leaderboardPanel);
			ShellManager.Instance.animationHelper.AnimatePulse(leaderboardPanelHeadline, 0.35f);
			AudioSystem.PlaySound("VO", "VO.LeaderboardScreen");
		}

		public void OnCreditsPress() {
			creditsPanel.transform.localPosition = optionsPanel.transform.localPosition;
			ShellManager.Instance.animationHelper.AnimateModalOutTop(optionsPanel);
			ShellManager.Instance.animationHelper.AnimateModalInRight(creditsPanel);
			ShellManager.Instance.animationHelper.AnimatePulse(creditsPanelHeadline, 0.35f);
			MasterAudio.PlaySound("SFX.GeneralButton");
		}
		
		public void OnClose() {
			ShellManager.Instance.animationHelper.AnimateFadeOut(background, 0.1f);
			TweenPosition tween = ShellManager.Instance.animationHelper.AnimateModalOutTop(optionsPanel);
			// PopScreen waits for the slide-out tween's onFinished, so the panel finishes leaving
			// before the screen is removed. The game is unpaused at once, not after the tween.
			EventDelegate.Add(tween.onFinished, OnCloseComplete);
			
			DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX.CloseButton");
			ShellManager.Instance.gameManager.UnpauseGame();
		}
		
		void OnCloseComplete (){
			ShellManager.Instance.PopScreen();
		}
		
		public void OnLeaderboardClose() {
			optionsPanel.transform.localPosition= leaderboardPanel.transform.localPosition;
			ShellManager.Instance.animationHelper.AnimateModalInTop(optionsPanel);
			ShellManager.Instance.animationHelper.AnimateModalOutLeft(leaderboardPanel);
			ShellManager.Instance.animationHelper.AnimatePulse(optionsPanelHeadline, 0.35f);
			MasterAudio.PlaySound("SFX.CloseButton");
		}
		
		public void OnCreditsClose() {
			optionsPanel.transform.localPosition= creditsPanel.transform.localPosition;
			ShellManager.Instance.animationHelper.AnimateModalInTop(optionsPanel);
			ShellManager.Instance.animationHelper.AnimateModalOutRight(creditsPanel);
			ShellManager.Instance.animationHelper.AnimatePulse(optionsPanelHeadline, 0.35f);
			MasterAudio.PlaySound("SFX.CloseButton");
		}
    }
}
