/*
 * A simpler park selection screen than the overlay: on first use it shows a pick-a-park prompt
 * with the select and skate buttons hidden, and otherwise it re-selects the active level. The
 * Jungle and Candy methods set the UsedLevelSelect achievement once and change the level, while
 * the snow method only changes it. OnSkate and OnBack move to the gameplay or gear screens.
 */
using UnityEngine;
using System;
using Global;
using Holoville.HOTween;

namespace Shell
{
	public class LevelSelectScreen : MonoBehaviour {
		
		public UISprite selectButton;
		public UISprite skateButton;
		public UISprite buyButton;
		public UISprite pickPark;
		public UISprite pickParkBackground;
		
		private string _mathProblem;
		private string _mathAnswer;
		private SubmissionState _state = SubmissionState.EnterAge;
		
		private bool usedLevelSelector;
		
		void Awake () {
			// Mirrors the UsedLevelSelect achievement so the first-use branch in each Select
			// method runs once.
			usedLevelSelector = AchievementManager.IsAchievementUnlocked(Global.Achievement.UsedLevelSelect);
			
			if(!usedLevelSelector) {
				pickPark.enabled = true;
				pickParkBackground.enabled = true;
				// The buy button is hidden on both branches, and Start deactivates its object as
				// well.
				buyButton.enabled = false;
				selectButton.enabled = false;
				skateButton.enabled = false;

			} else {
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				buyButton.enabled = false;
				selectButton.enabled = true;
				skateButton.enabled = true;
				
				Global.Level currentLevel = ShellManager.Instance.gameManager.GetActiveLevel();
				
				// There is no Snow case, so an active Snow level leaves the screen with nothing
				// re-selected.
				switch(currentLevel){
					
				case Global.Level.Candy:
					SelectCandyPark();
					break;
				case Global.Level.Jungle:
					SelectJunglePark();
					break;
					
				}
			}
			
			ShellManager.Instance.gameManager.ChangeGameState(Global.GameState.LevelSelectStagingArea);
		}
		
		// Use this for initialization
		void Start () {
			Singleton<SkateUniverseAnalytics>.Instance.GearSelectedOnLevelStart(ShellManager.Instance.gearManager.GetCurrentHelmet().DisplayName);
			Singleton<SkateUniverseAnalytics>.Instance.BoardSelectedOnLevelStart(ShellManager.Instance.gearManager.GetCurrentSkateboard().DisplayName);
			
			NGUITools.SetActive(buyButton.gameObject, false);
		}
		
		public void SelectJunglePark() {
			if(!usedLevelSelector){
				usedLevelSelector = true;
				Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedLevelSelect);
				
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				buyButton.enabled = false;
				selectButton.enabled = true;
				skateButton.enabled = true;
			}
			
			DarkTonic.MasterAudio.MasterAudio.PlaySound("VO.ParkSelect.SelectJungle");			
			NGUITools.SetActive(selectButton.gameObject, true);
			NGUITools.SetActive(buyButton.gameObject, false);			
			ShellManager.Instance.gameManager.ChangeLevel(Level.Jungle);
		}
		
		public void SelectCandyPark()
		{
			if(!usedLevelSelector){
				usedLevelSelector = true;
				Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedLevelSelect);
				
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				buyButton.enabled = false;
				selectButton.enabled = true;
				skateButton.enabled = true;
			}
			
			DarkTonic.MasterAudio.MasterAudio.PlaySound("VO.ParkSelect.SelectCandy");
			ShellManager.Instance.gameManager.ChangeLevel(Level.Candy);
		}
		
		/// <summary>
		/// Changes the level directly, with no ownership check, sound or first-use handling.
		/// </summary>
		public void SelectSnowPark()
		{
			ShellManager.Instance.gameManager.ChangeLevel(Level.Snow);
		}		
		
		public void OnBack () {

			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GearSelectScreen);
			DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX.CloseButton");
		}
		
		public void OnSkate () {
			Singleton<SkateUniverseAnalytics>.Instance.OnLevelStarted(ShellManager.Instance.gameManager.GetActiveLevel());
			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GameplayScreen);
		}
		
		public void PlayAudioOnSkate(){
		}
		
		/// <summary>
		/// Builds an addition whose sum is leftHand. Example: leftHand 60 and rightHand 25 give
		/// addend 35, problem "35 + 25 = " and answer "60".
		/// </summary>
		private void generateMathProblem()
		{
			// Random.Range on ints excludes the upper bound: leftHand is 50 to 98, and rightHand
			// is 10 to leftHand-11, so the addend is always at least 11.
			Int32 leftHand = UnityEngine.Random.Range(50, 99);
			Int32 rightHand = UnityEngine.Random.Range(10, leftHand - 10);
			Int32 addend = leftHand - rightHand;
			
			_mathAnswer = leftHand.ToString();
			_mathProblem = addend.ToString() + " + " + rightHand.ToString() + " = ";
		}
		
		private enum SubmissionState
		{
			EnterAge,
			UnderAge,
			AnswerMathProblem,
			AttemptingPurchase,
			Thanks
		}
	}
}
