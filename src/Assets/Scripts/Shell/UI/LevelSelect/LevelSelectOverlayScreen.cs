/*
 * Shows the park-choice overlay and keeps the buttons, counters and chosen level in step with
 * saved progress. Awake shows either the snow park's select sprite or its buy sprite, based on the
 * winter DLC achievement, and fills the ticket and collectible labels from PlayerPrefs. It then
 * either shows the pick-a-park prompt with back and skate hidden, or re-selects the active level.
 * Each Select method highlights one park, marks UsedLevelSelect on first use and calls
 * ChangeLevel. The buy flow turns off the skate and back colliders while the buy screen is pushed,
 * and BuyMenuClosed turns them back on.
 */
using UnityEngine;
using Global;
using Holoville.HOTween;

namespace Shell
{
	public class LevelSelectOverlayScreen : MonoBehaviour {

		/// <summary>
		/// Exactly one of snowLevelSelect and snowLevelBuy is active at a time; Awake and
		/// BuyMenuClosed switch between them on the PurchasedWinterDLC achievement.
		/// </summary>
		public UISprite jungleLevelSelect, candyLevelSelect, snowLevelSelect, snowLevelBuy;
		
		public UISprite goldFishIcon, pizzaIcon;

		public UISprite backButton;
		public UISprite skateButton;
		
		public UISprite pickPark;
		public UISprite pickParkBackground;

		public UILabel jungleTickets, candyTickets, pizzaCountLabel, goldFishCountLabel;
		
		private string _mathProblem;
		private string _mathAnswer;
		private SubmissionState _state = SubmissionState.EnterAge;
		
		/// <summary>
		/// Mirrors the UsedLevelSelect achievement. Once true it stays true, so the first-use block
		/// in each Select method unlocks the achievement and swaps prompt for buttons only once.
		/// </summary>
		private bool usedLevelSelector;
		
		void Awake () {
			
			if(Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.PurchasedWinterDLC)){
				snowLevelBuy.gameObject.SetActive(false);
				snowLevelSelect.gameObject.SetActive(true);
			} else {
				snowLevelBuy.gameObject.SetActive(true);
				snowLevelSelect.gameObject.SetActive(false);
			}
			
			// A missing key reads as 0, so a new player sees "0" tickets.
			jungleTickets.text = PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 0).ToString();
			candyTickets.text = PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString(), 0).ToString();
			
			// Counts get an "x" prefix: a stored 12 shows as "x12", and a missing key shows as
			// "x0".
			pizzaCountLabel.text = "x" + PlayerPrefs.GetInt(PlayerPrefsVariable.TotalPizzaCollected.ToString(), 0).ToString();
			goldFishCountLabel.text = "x" + PlayerPrefs.GetInt(PlayerPrefsVariable.TotalGoldfishCollected.ToString(), 0).ToString();

			usedLevelSelector = AchievementManager.IsAchievementUnlocked(Global.Achievement.UsedLevelSelect);

			// First visit: only the prompt shows, with back and skate hidden until a park is
			// picked.
			if(!usedLevelSelector) {

				pickPark.enabled = true;
				pickParkBackground.enabled = true;
				backButton.enabled = false;
				skateButton.enabled = false;

			} else {

				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				backButton.enabled = true;
				skateButton.enabled = true;

				// Returning players get the active level re-selected through the same Select
				// methods, so its voice line plays and ChangeLevel runs again. A level outside
				// these three cases leaves no park highlighted.
				Global.Level currentLevel = ShellManager.Instance.gameManager.GetActiveLevel();

				switch(currentLevel){

				case Global.Level.Candy:
					SelectCandyPark();
					break;
				case Global.Level.Jungle:
					SelectJunglePark();
					break;
				case Global.Level.Snow:
					SelectSnowPark();
					break;

				}
			}

			// Runs after any selection, on both the first-visit and returning paths.
			ShellManager.Instance.gameManager.ChangeGameState(Global.GameState.LevelSelectStagingArea);
		}
		
		// Use this for initialization
		void Start () {
			Singleton<SkateUniverseAnalytics>.Instance.GearSelectedOnLevelStart(ShellManager.Instance.gearManager.GetCurrentHelmet().DisplayName);
			Singleton<SkateUniverseAnalytics>.Instance.BoardSelectedOnLevelStart(ShellManager.Instance.gearManager.GetCurrentSkateboard().DisplayName);
		}
		
		/// <summary>
		/// Only the colliders are turned off, so the buttons stay visible but ignore input until
		/// BuyMenuClosed.
		/// </summary>
		public void DisableButtons(){
			skateButton.GetComponent<BoxCollider>().enabled = false;
			backButton.GetComponent<BoxCollider>().enabled = false;
		}
		
		/// <summary>
		/// Called when the buy screen closes. A completed purchase swaps the buy sprite for the
		/// select sprite and selects the snow park at once.
		/// </summary>
		public void BuyMenuClosed(){
			skateButton.GetComponent<BoxCollider>().enabled = true;
			backButton.GetComponent<BoxCollider>().enabled = true;
			
			if(Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.PurchasedWinterDLC)){
				snowLevelBuy.gameObject.SetActive(false);
				snowLevelSelect.gameObject.SetActive(true);
				SelectSnowPark();
			}
		}
		
		public void SelectJunglePark() {

			// The chosen park's button gets the Disabled visual state and white tint; the others
			// go back to Normal and gray, as does snowLevelBuy.
			candyLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
			snowLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
			jungleLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
			
			jungleLevelSelect.color = Color.white;
			candyLevelSelect.color = Color.gray;
			snowLevelSelect.color = Color.gray;
			snowLevelBuy.color = Color.gray;
			
			if(!usedLevelSelector){
				usedLevelSelector = true;
				Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedLevelSelect);
				
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				backButton.enabled = true;
				skateButton.enabled = true;
			}
			
			DarkTonic.MasterAudio.MasterAudio.PlaySound("VO.ParkSelect.SelectJungle");			
			NGUITools.SetActive(backButton.gameObject, true);
			ShellManager.Instance.gameManager.ChangeLevel(Level.Jungle);
		}
		
		public void SelectCandyPark()
		{

			jungleLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
			snowLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
			candyLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
			
			candyLevelSelect.color = Color.white;
			jungleLevelSelect.color = Color.gray;
			snowLevelSelect.color = Color.gray;
			snowLevelBuy.color = Color.gray;
			
			if(!usedLevelSelector){
				usedLevelSelector = true;
				Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedLevelSelect);
				
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				backButton.enabled = true;
				skateButton.enabled = true;
			}
			
			DarkTonic.MasterAudio.MasterAudio.PlaySound("VO.ParkSelect.SelectCandy");
			ShellManager.Instance.gameManager.ChangeLevel(Level.Candy);
		}

		public void BuySnowPark() {
			DisableButtons();
			ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.WinterParkBuyScreen);
		}

		/// <summary>
		/// Only an owned snow park changes the level and highlight. Otherwise the need-an-adult
		/// line plays and the buy screen is pushed. The first-use block below runs in both cases.
		/// </summary>
		public void SelectSnowPark()
		{

			if(Global.AchievementManager.IsAchievementUnlocked(Global.Achievement.PurchasedWinterDLC)){
				DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX.Game.JumpCelebrate");
				ShellManager.Instance.gameManager.ChangeLevel(Level.Snow);

				candyLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
				snowLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
				jungleLevelSelect.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
				
				jungleLevelSelect.color = Color.gray;
				candyLevelSelect.color = Color.gray;
				snowLevelSelect.color = Color.white;

			} else {
				DarkTonic.MasterAudio.MasterAudio.PlaySound("VO.ParkSelect.NeedAnAdult");
				DisableButtons();
				ShellManager.Instance.PushScreen(ShellPrefabs.ScreenPrefab.WinterParkBuyScreen);
			}
			
			if(!usedLevelSelector){
				usedLevelSelector = true;
				Global.AchievementManager.UnlockAchievement(Global.Achievement.UsedLevelSelect);
				
				pickPark.enabled = false;
				pickParkBackground.enabled = false;
				backButton.enabled = true;
				skateButton.enabled = true;
			}
		}		
		
		/// <summary>
		/// Jumps the sprite to 110% scale, then eases it back to 100% over time seconds with an
		/// elastic overshoot.
		/// </summary>
		private void PulseIcon(tk2dSprite sprite, float time) { 
			sprite.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			
			HOTween.To(sprite.gameObject.transform, time, new TweenParms()
				.Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f))
				.Ease(EaseType.EaseOutElastic));
		}
		
		public void OnBack () {
			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GearSelectScreen);
			DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX.CloseButton");
		}
		
		/// <summary>
		/// Logs the active level to analytics before the gameplay screen replaces this one.
		/// </summary>
		public void OnSkate () {
			Singleton<SkateUniverseAnalytics>.Instance.OnLevelStarted(ShellManager.Instance.gameManager.GetActiveLevel());
			ShellManager.Instance.ChangeScreen(ShellPrefabs.ScreenPrefab.GameplayScreen);
		}
		
		public void PlayAudioOnSkate(){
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
