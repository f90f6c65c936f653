using UnityEngine;

namespace Shell
{
	/*
		Builds each screen's view in its plainest working form: a root named after the screen holding
		the screen script (added first), and exactly the widgets the script binds or fetches. Field
		widgets are named after their field (arrays: field name + index); buttons without a field are
		named after the handler they run. Views come back inactive; ShellManager places and wakes them.
	*/
	public class ShellPrefabs : MonoBehaviour
	{
		public enum ScreenPrefab
		{
			TitleScreen,
			GearSelectScreen,
			LevelSelectOverlayScreen,
			GameplayScreen,
			GameOverScreen,
			OptionsScreen,
			TicketsScreen,
			WinterParkBuyScreen
		}

		public GameObject CreateScreen(ScreenPrefab id)
		{
			GameObject root = new GameObject(id.ToString());
			root.SetActive(false);

			switch (id)
			{
				case ScreenPrefab.TitleScreen:
					BuildTitleScreen(root);
					break;
				case ScreenPrefab.GearSelectScreen:
					BuildGearSelectScreen(root);
					break;
				case ScreenPrefab.LevelSelectOverlayScreen:
					BuildLevelSelectOverlayScreen(root);
					break;
				case ScreenPrefab.GameplayScreen:
					BuildGameplayScreen(root);
					break;
				case ScreenPrefab.GameOverScreen:
					BuildGameOverScreen(root);
					break;
				case ScreenPrefab.OptionsScreen:
					BuildOptionsScreen(root);
					break;
				case ScreenPrefab.TicketsScreen:
					BuildTicketsScreen(root);
					break;
				case ScreenPrefab.WinterParkBuyScreen:
					BuildWinterParkBuyScreen(root);
					break;
			}
			return root;
		}

		void BuildTitleScreen(GameObject root)
		{
			TitleScreen screen = root.AddComponent<TitleScreen>();
			screen.playButton = IntroButton(root, "playButton", screen.OnPlayPressed);
			screen.optionsButton = IntroButton(root, "optionsButton", screen.OnOptionsPressed);
			screen.ticketsButton = IntroButton(root, "ticketsButton", screen.OnTicketsPressed);
			screen.buyWinterPackButton = Button(root, "buyWinterPackButton", screen.OnWinterParkButtonPressed);
			screen.gameLogo = Logo(root, "gameLogo");
			screen.lanmerexLogo = Logo(root, "lanmerexLogo");
			screen.versionNumber = Label(root, "versionNumber");
			screen.copyright = Label(root, "copyright");
			screen.DebugMenu = BuildDebugMenu(root);

			// No UIButton: TitleScreen.Update watches the hovered object.
			screen.DebugToggle = Sprite(root, "DebugToggle").gameObject;
			screen.DebugToggle.AddComponent<BoxCollider>();
		}

		GameObject BuildDebugMenu(GameObject parent)
		{
			GameObject menu = Child(parent, "DebugMenu");
			menu.SetActive(false);
			DebugPanel panel = menu.AddComponent<DebugPanel>();
			panel.OptionsGrid = Child(menu, "OptionsGrid").AddComponent<UIGrid>();
			panel.NotificationYeti = Label(menu, "NotificationYeti");
			panel.NotificationTickets = Label(menu, "NotificationTickets");
			panel.NotificationComeBack = Label(menu, "NotificationComeBack");
			Button(menu, "ClearAchievementProgress", panel.ClearAchievementProgress);
			Button(menu, "ResetNotifications", panel.ResetNotifications);

			// The lock-button template sits under an inactive holder: never shown nor tapped itself;
			// the clones NGUITools.AddChild makes under the grid are active.
			GameObject templates = Child(menu, "Templates");
			templates.SetActive(false);
			GameObject template = Child(templates, "LockButton");
			LockButton lockButton = template.AddComponent<LockButton>();
			lockButton.LockSprite = Sprite(template, "LockSprite");
			lockButton.LockSprite.gameObject.AddComponent<BoxCollider>();
			lockButton.Label = Label(template, "Label");
			panel.ButtonPrefab = template;
			return menu;
		}

		void BuildGearSelectScreen(GameObject root)
		{
			GearSelectScreen screen = root.AddComponent<GearSelectScreen>();
			screen.helperOverlay = Sprite(root, "helperOverlay");
			screen.helmetSprites = GearSprites(root, "helmetSprites");
			screen.boardSprites = GearSprites(root, "boardSprites");
			screen.okayButton = Button(root, "okayButton", screen.OnSelectGear).GetComponent<UIButton>();
			screen.backButton = Button(root, "backButton", screen.OnBack).GetComponent<UIButton>();
			screen.helmetLockedPopup = Child(root, "helmetLockedPopup");
			screen.helmetLockedPopupLabel = Label(screen.helmetLockedPopup, "helmetLockedPopupLabel");
			screen.boardLockedPopup = Child(root, "boardLockedPopup");
			screen.boardLockedPopupLabel = Label(screen.boardLockedPopup, "boardLockedPopupLabel");
			Button(root, "NextHelmet", screen.NextHelmet);
			Button(root, "PrevHelmet", screen.PrevHelmet);
			Button(root, "NextBoard", screen.NextBoard);
			Button(root, "PrevBoard", screen.PrevBoard);

			GearSelectSwipeCatcher swipeCatcher = Child(root, "GearSelectSwipeCatcher").AddComponent<GearSelectSwipeCatcher>();
			swipeCatcher.gearSelectScreen = screen;
		}

		// Five previews (the selected one in the middle, two each side), each with its lock and new icons.
		UISprite[] GearSprites(GameObject parent, string field)
		{
			UISprite[] sprites = Sprites(parent, field, 5);
			foreach (UISprite sprite in sprites)
			{
				Sprite(sprite.gameObject, "LockIcon");
				Sprite(sprite.gameObject, "NewIcon");
			}
			return sprites;
		}

		void BuildLevelSelectOverlayScreen(GameObject root)
		{
			LevelSelectOverlayScreen screen = root.AddComponent<LevelSelectOverlayScreen>();
			screen.jungleLevelSelect = Button(root, "jungleLevelSelect", screen.SelectJunglePark);
			screen.candyLevelSelect = Button(root, "candyLevelSelect", screen.SelectCandyPark);
			screen.snowLevelSelect = Button(root, "snowLevelSelect", screen.SelectSnowPark);
			screen.snowLevelBuy = Button(root, "snowLevelBuy", screen.BuySnowPark);
			screen.goldFishIcon = Sprite(root, "goldFishIcon");
			screen.pizzaIcon = Sprite(root, "pizzaIcon");
			screen.backButton = Button(root, "backButton", screen.OnBack);
			screen.skateButton = Button(root, "skateButton", screen.OnSkate);
			screen.pickPark = Sprite(root, "pickPark");
			screen.pickParkBackground = Sprite(root, "pickParkBackground");
			screen.jungleTickets = Label(root, "jungleTickets");
			screen.candyTickets = Label(root, "candyTickets");
			screen.pizzaCountLabel = Label(root, "pizzaCountLabel");
			screen.goldFishCountLabel = Label(root, "goldFishCountLabel");
		}

		void BuildGameplayScreen(GameObject root)
		{
			GameplayScreen screen = root.AddComponent<GameplayScreen>();
			screen.distanceLabel = Label(root, "distanceLabel");
			screen.bugLabel = Label(root, "bugLabel");
			screen.pizzaLabel = Label(root, "pizzaLabel");
			screen.bugIcon = Sprite(root, "bugIcon");
			screen.pizzaIcon = Sprite(root, "pizzaIcon");
			screen.fishIcon = Sprite(root, "fishIcon");
			screen.praiseSprite = Sprite(root, "praiseSprite");
			Button(root, "OnPause", screen.OnPause);
		}

		void BuildGameOverScreen(GameObject root)
		{
			GameOverScreen screen = root.AddComponent<GameOverScreen>();
			screen.background = Sprite(root, "background");
			screen.skateboardContainer = Sprite(root, "skateboardContainer");
			screen.praiseMessage = Sprite(root, "praiseMessage");
			screen.distanceLabel = Label(root, "distanceLabel");
			screen.pizzaLabel = Label(root, "pizzaLabel");
			screen.bugLabel = Label(root, "bugLabel");
			screen.scoreLabel = Label(root, "scoreLabel");
			screen.pizzaIcon = Sprite(root, "pizzaIcon");
			screen.goldfishIcon = Sprite(root, "goldfishIcon");
			screen.bounceCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			screen.pulseCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

			GameObject ticketCounter = Child(root, "progressBarAndTicketCounter");
			screen.progressBarAndTicketCounter = ticketCounter;
			GameObject progressBar = Child(ticketCounter, "ticketProgressBar");
			screen.ticketProgressBar = progressBar.AddComponent<UIProgressBar>();
			UISprite barBackground = progressBar.AddComponent<UISprite>();
			barBackground.width = 400;
			screen.ticketProgressBar.backgroundWidget = barBackground;
			screen.ticketCountTag = Sprite(ticketCounter, "ticketCountTag");
			screen.dummyTag = Sprite(ticketCounter, "dummyTag");
			screen.ticketCountLabel = Label(ticketCounter, "ticketCountLabel");

			GameObject popup = Child(root, "NewGearUnlockedPopup");
			screen.NewGearUnlockedPopup = popup;
			screen.gearUnlock01 = Sprite(popup, "gearUnlock01");
			screen.gearUnlock02 = Sprite(popup, "gearUnlock02");
			screen.gearUnlock03 = Sprite(popup, "gearUnlock03");
			screen.boardUnlock01 = Sprite(popup, "boardUnlock01");
			screen.boardUnlock02 = Sprite(popup, "boardUnlock02");
			screen.boardUnlock03 = Sprite(popup, "boardUnlock03");
			screen.gearUnlockLabel01 = Label(popup, "gearUnlockLabel01");
			screen.gearUnlockLabel02 = Label(popup, "gearUnlockLabel02");
			screen.gearUnlockLabel03 = Label(popup, "gearUnlockLabel03");
			screen.boardUnlockLabel01 = Label(popup, "boardUnlockLabel01");
			screen.boardUnlockLabel02 = Label(popup, "boardUnlockLabel02");
			screen.boardUnlockLabel03 = Label(popup, "boardUnlockLabel03");
			Button(popup, "OnClosePopup", screen.OnClosePopup);

			Button(root, "OnExit", screen.OnExit);
			Button(root, "OnPlayAgain", screen.OnPlayAgain);
			Button(root, "OnGoToTickets", screen.OnGoToTickets);
			Button(root, "OnGoToGearSelect", screen.OnGoToGearSelect);
		}

		void BuildOptionsScreen(GameObject root)
		{
			OptionsScreen screen = root.AddComponent<OptionsScreen>();
			screen.background = Sprite(root, "background");

			screen.optionsPanel = Sprite(root, "optionsPanel");
			GameObject options = screen.optionsPanel.gameObject;
			screen.optionsPanelHeadline = Sprite(options, "optionsPanelHeadline");
			GameObject toggle = Child(options, "audioToggle");
			toggle.AddComponent<BoxCollider>();
			screen.audioToggle = toggle.AddComponent<UIToggle>();
			screen.audioToggle.value = true;
			EventDelegate.Add(screen.audioToggle.onChange, screen.ToggleAudio);
			Button(options, "OnShowTrustELink", screen.OnShowTrustELink);
			Button(options, "ClearData", screen.ClearData);
			Button(options, "OnLeaderboardPress", screen.OnLeaderboardPress);
			Button(options, "OnCreditsPress", screen.OnCreditsPress);
			Button(options, "OnClose", screen.OnClose);

			screen.leaderboardPanel = Sprite(root, "leaderboardPanel");
			GameObject leaderboard = screen.leaderboardPanel.gameObject;
			screen.leaderboardPanelHeadline = Sprite(leaderboard, "leaderboardPanelHeadline");
			LeaderboardScreen leaderboardScreen = leaderboard.AddComponent<LeaderboardScreen>();
			leaderboardScreen.names = Labels(leaderboard, "names", 6);
			leaderboardScreen.scores = Labels(leaderboard, "scores", 6);
			leaderboardScreen.icons = Sprites(leaderboard, "icons", 6);
			leaderboardScreen.nameNPC = Color.white;
			leaderboardScreen.namePlayer = Color.yellow;
			Button(leaderboard, "OnLeaderboardClose", screen.OnLeaderboardClose);

			screen.creditsPanel = Sprite(root, "creditsPanel");
			screen.creditsPanelHeadline = Sprite(screen.creditsPanel.gameObject, "creditsPanelHeadline");
			Button(screen.creditsPanel.gameObject, "OnCreditsClose", screen.OnCreditsClose);

			screen.SoundIsOffClip = Child(root, "SoundIsOffClip").AddComponent<AudioSource>();
		}

		void BuildTicketsScreen(GameObject root)
		{
			TicketsScreen screen = root.AddComponent<TicketsScreen>();
			screen.background = Sprite(root, "background");
			screen.ticketPanel = Sprite(root, "ticketPanel");
			GameObject panel = screen.ticketPanel.gameObject;
			screen.ticketHeadline = Sprite(panel, "ticketHeadline");
			screen.ticketInnerPanel = Sprite(panel, "ticketInnerPanel");
			screen.ticketLabel = Label(panel, "ticketLabel");

			screen.basicTicketsUI = Child(panel, "basicTicketsUI");
			Button(screen.basicTicketsUI, "VerifyUserWouldLikeToRedeemTickets", screen.VerifyUserWouldLikeToRedeemTickets);
			screen.areYouSureUI = Child(panel, "areYouSureUI");
			Button(screen.areYouSureUI, "OnGetTickets", screen.OnGetTickets);
			Button(screen.areYouSureUI, "CancelTicketRedemption", screen.CancelTicketRedemption);

			Button(panel, "OnShowPrivacyPolicy", screen.OnShowPrivacyPolicy);
			Button(panel, "OnClose", screen.OnClose);
		}

		void BuildWinterParkBuyScreen(GameObject root)
		{
			WinterParkBuyScreen screen = root.AddComponent<WinterParkBuyScreen>();
			screen.BackgroundImage = Button(root, "BackgroundImage", screen.OnScreenTapped);
			screen.BuyButton = Button(root, "BuyButton", screen.BuyButtonPressed).gameObject;
			Button(root, "CloseButtonPressed", screen.OnExit, screen.CloseButtonPressed);
		}

		UISprite IntroButton(GameObject parent, string name, EventDelegate.Callback handler)
		{
			UISprite button = Button(parent, name, handler);
			TweenPosition tween = button.gameObject.AddComponent<TweenPosition>();
			tween.from = tween.to = button.transform.localPosition;
			tween.enabled = false;
			return button;
		}

		UISprite Logo(GameObject parent, string name)
		{
			UISprite logo = Sprite(parent, name);
			TweenScale tween = logo.gameObject.AddComponent<TweenScale>();
			tween.from = tween.to = logo.transform.localScale;
			tween.enabled = false;
			return logo;
		}

		// A button: widget, collider, and a UIButton whose onClick runs the handlers in order.
		static UISprite Button(GameObject parent, string name, params EventDelegate.Callback[] handlers)
		{
			UISprite sprite = Sprite(parent, name);
			sprite.gameObject.AddComponent<BoxCollider>();
			UIButton button = sprite.gameObject.AddComponent<UIButton>();
			foreach (EventDelegate.Callback handler in handlers)
			{
				EventDelegate.Add(button.onClick, handler);
			}
			return sprite;
		}

		static UISprite Sprite(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<UISprite>();
		}

		static UILabel Label(GameObject parent, string name)
		{
			UILabel label = Child(parent, name).AddComponent<UILabel>();
			label.text = string.Empty;
			return label;
		}

		static UISprite[] Sprites(GameObject parent, string field, int count)
		{
			UISprite[] sprites = new UISprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = Sprite(parent, field + i);
			}
			return sprites;
		}

		static UILabel[] Labels(GameObject parent, string field, int count)
		{
			UILabel[] labels = new UILabel[count];
			for (int i = 0; i < count; i++)
			{
				labels[i] = Label(parent, field + i);
			}
			return labels;
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}
	}
}
