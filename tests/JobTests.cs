using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using Game;
using Game.Player;
using Global;
using Shell;
using UnityEngine;
using Xunit;

namespace SkateUniverse.Tests
{
    /// <summary>One test a job of shared/DESIGN.md, played through the host as a person plays it.</summary>
    public class JobTests : GameTest
    {
        private Locomotion Skater
        {
            get { return Game.GameManager.PlayerCharacter.GetCameraTarget(); }
        }

        private int Stat(PlayerPrefsVariable stat)
        {
            return Game.GameManager.PlayerCharacter.GetSessionStat(stat);
        }

        private void AnswerMathProblem()
        {
            Match sum = Regex.Match(EtceteraAndroid.OpenDialog.Message, @"(\d+) \+ (\d+) =");
            Run("answer " + (int.Parse(sum.Groups[1].Value) + int.Parse(sum.Groups[2].Value)));
        }

        private void CrashAndWaitForGameOver()
        {
            WaitFor(() => Game.State == "PlayerCrashed", 6f);
            WaitFor(() => Top == "GameOverScreen", 6f);
            Game.Wait(0.2f);
        }

        [Fact]
        public void Launch_ShowsSplashThenTitleWithEverythingSetUp()
        {
            Game = new SkateUniverse.Host.GameHost(1, null);
            Game.Boot();
            Game.Wait(1f);
            Assert.Null(Top);
            Assert.True(Game.Find("Splash") != null);
            WaitFor(() => Top == "TitleScreen", 8f);
            Game.Frame();
            Assert.Contains("[movie] LaunchAnimation.mov", Output);
            Assert.Equal("Intro", Game.State);
            Assert.Equal("V1.13.1", Label("versionNumber"));
            Assert.True(AchievementManager.IsAchievementUnlocked(Achievement.FirstLaunchedApp));
            Assert.Contains("event:General/NewUser/Android", Analytics.gua.Hits);
            Assert.Equal(20, ShellManager.Instance.gearManager.GetHelmets().Count);
            Assert.Equal(22, ShellManager.Instance.gearManager.GetSkateboards().Count);
            Assert.Equal(6, Leaderboard.GetLeaderboardData().Count);
            Assert.True(PlayerPrefs.HasKey(EndlessRunner.ComeBackNotificationKey));
            Game.Wait(0.5f);
            Assert.Null(Game.Find("Splash"));
        }

        [Fact]
        public void TitleScreen_IntroPlayOptionsTicketsWinterParkAndDebugMenu()
        {
            Boot();
            Game.Wait(0.3f);
            Assert.True(Game.Find("gameLogo").GetComponent<UISprite>().enabled);
            Assert.Contains("Music.TitleAndGear", MasterAudio.PlayedSounds);

            foreach (var (button, screen, close) in new[] { ("optionsButton", "OptionsScreen", "OnClose"),
                ("ticketsButton", "TicketsScreen", "OnClose"), ("buyWinterPackButton", "WinterParkBuyScreen", "CloseButtonPressed") })
            {
                Run("tap " + button);
                Assert.Equal(screen, Top);
                Assert.False(Game.Find("playButton").GetComponent<BoxCollider>().enabled);
                Run("tap " + close);
                WaitFor(() => Top == "TitleScreen", 2f);
                Assert.True(Game.Find("playButton").GetComponent<BoxCollider>().enabled);
            }

            Run("tap DebugToggle");
            Assert.NotNull(Game.Find("DebugMenu"));
            Run("tap DebugToggle");
            Assert.Null(Game.Find("DebugMenu"));

            Run("tap playButton");
            Assert.Equal("TitleScreen", Top);
            WaitFor(() => Top == "GearSelectScreen", 2f);
        }

        [Fact]
        public void GearSelect_ButtonsSwipesLocksTexturesAndRememberedChoice()
        {
            string prefs = Path.GetTempFileName();
            try
            {
                Boot(prefs);
                Run("tap playButton");
                WaitFor(() => Top == "GearSelectScreen", 2f);
                Assert.NotNull(Game.Find("helperOverlay"));
                Assert.Null(Game.Find("okayButton"));

                Run("tap NextHelmet", "wait 0.3", "swipe left bottom", "wait 0.3");
                Assert.Null(Game.Find("helperOverlay"));
                Assert.Equal(1, ShellManager.Instance.gearManager.GetCurrentHelmetIndex());
                Assert.Equal(1, ShellManager.Instance.gearManager.GetCurrentSkateboardIndex());
                var helmet = ShellManager.Instance.gearManager.GetCurrentHelmet();
                var character = Game.GameManager.PlayerCharacter.ActualCharacter.transform;
                Assert.Equal(helmet.TextureName, character.Find("master/gameAssets_GRP/helmPads").GetComponent<SkinnedMeshRenderer>().materials[0].mainTexture.name);

                Run("swipe right top", "wait 0.3", "swipe right top", "wait 0.3");
                Assert.False(ShellManager.Instance.gearManager.GetCurrentHelmet().Unlocked);
                Assert.NotNull(Game.Find("helmetLockedPopup"));
                Assert.Contains("\n", Label("helmetLockedPopupLabel"));
                Assert.False(Game.Find("okayButton").GetComponent<BoxCollider>().enabled);
                Run("tap NextHelmet", "wait 0.3");
                Assert.True(Game.Find("okayButton").GetComponent<BoxCollider>().enabled);

                int helmetIndex = ShellManager.Instance.gearManager.GetCurrentHelmetIndex();
                Run("tap backButton");
                Assert.Equal("TitleScreen", Top);
                Game.Dispose();
                Boot(prefs);
                Assert.Equal(helmetIndex, ShellManager.Instance.gearManager.GetCurrentHelmetIndex());
                Run("tap playButton");
                WaitFor(() => Top == "GearSelectScreen", 2f);
                Run("tap okayButton");
                Assert.Equal("LevelSelectOverlayScreen", Top);
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void ParkSelect_ParksCountsHelperBackSkateAndTheWinterPack()
        {
            Boot();
            PlayerPrefs.SetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 40);
            PlayerPrefs.SetInt(PlayerPrefsVariable.TotalPizzaCollected.ToString(), 12);
            ToParkSelect();
            Assert.Equal("40", Label("jungleTickets"));
            Assert.Equal("x12", Label("pizzaCountLabel"));
            Assert.NotNull(Game.Find("pickPark"));
            Assert.Null(Game.Find("skateButton"));

            Run("tap candyLevelSelect");
            Assert.Equal(Level.Candy, Game.GameManager.GetActiveLevel());
            Assert.Null(Game.Find("pickPark"));
            Assert.True(AchievementManager.IsAchievementUnlocked(Achievement.UsedLevelSelect));
            Run("tap jungleLevelSelect");
            Assert.Equal(Level.Jungle, Game.GameManager.GetActiveLevel());
            Run("tap backButton");
            Assert.Equal("GearSelectScreen", Top);
            Run("tap okayButton");
            Assert.Null(Game.Find("pickPark"));

            Run("tap snowLevelSelect", "tap skateButton");
            WaitFor(() => Game.State == "Game", 2f);
            WaitFor(() => Skater.AllowUpdate, 3f);
            Assert.Equal(5, Config.TotalLanes);
            Game.Wait(1f);
            Assert.True(Game.GameManager.GetGoldfishCollected() > 0);
            Assert.Equal(0, Game.GameManager.GetPizzaCollected());

            CrashAndWaitForGameOver();
            Run("tap OnExit", "tap optionsButton", "tap ClearData", "tap OnClose");
            WaitFor(() => Top == "TitleScreen", 2f);
            ToParkSelect();
            Assert.Null(Game.Find("snowLevelSelect"));
            Run("tap snowLevelBuy");
            Assert.Equal("WinterParkBuyScreen", Top);
        }

        [Fact]
        public void Skating_LanesJumpDuckRampPickupsSegmentsPraiseAndPause()
        {
            Boot();
            StartRun();
            Assert.Equal(3, Config.TotalLanes);
            Assert.NotNull(Game.Find("Dynamic#0_Source=JungleStarter"));
            Run("swipe right");
            WaitFor(() => Stat(PlayerPrefsVariable.TotalRampsJumped) == 1, 1.5f);
            Run("key LeftArrow", "swipe left", "wait 0.5");
            Assert.Equal(-3.08f, Skater.transform.position.x, 2);
            Game.Wait(0.8f);
            Assert.Equal(5, Game.GameManager.GetPizzaCollected());
            Assert.Contains(Game.Find("praiseSprite").GetComponent<UISprite>().spriteName, new[] { "nice", "yes", "great" });

            Run("swipe up");
            Game.Wait(0.2f);
            Assert.True(Skater.transform.position.y > 1f);
            Assert.Equal(1, Stat(PlayerPrefsVariable.TotalJumps));
            Game.Wait(1f);
            Run("swipe down");
            Assert.Equal("Duck", Game.GameManager.PlayerCharacter.ActualCharacter.GetComponent<Animator>().CurrentState);
            Run("swipe up");
            Assert.Equal(1, Stat(PlayerPrefsVariable.TotalSuperJumps));
            Game.Wait(2f);
            Assert.True(Stat(PlayerPrefsVariable.TotalObstaclesDuckedUnder) >= 1);
            Assert.True(Skater.CurrentTrackSegment >= 2);
            Assert.Equal(Game.GameManager.GetDistanceTravelled() + "in.", Label("distanceLabel"));

            Run("tap OnPause");
            Assert.Equal("OptionsScreen", Top);
            Assert.Equal(OptionsScreen.PAUSE_SKATEBOARD, Game.Find("optionsPanel").GetComponent<UISprite>().spriteName);
            float z = Skater.transform.position.z;
            Game.Wait(0.5f);
            Assert.Equal(z, Skater.transform.position.z);
            Run("tap OnClose");
            WaitFor(() => Top == "GameplayScreen", 2f);
            Game.Wait(0.2f);
            Assert.True(Skater.transform.position.z > z);
        }

        [Fact]
        public void CrashAndGameOver_StatsTallyTicketsHighScorePopupPlayAgainAndTickets()
        {
            Boot();
            StartRun();
            WaitFor(() => Game.State == "PlayerCrashed", 4f);
            Assert.Equal("Crash", Game.GameManager.PlayerCharacter.ActualCharacter.GetComponent<Animator>().CurrentState);
            Assert.Equal(1, Stat(PlayerPrefsVariable.TotalCrashes));
            WaitFor(() => Top == "GameOverScreen", 6f);
            Game.Wait(0.2f);
            int points = Game.GameManager.GetCalculatedPointsTotal();
            int tickets = Game.GameManager.GetCalculatedTicketTotal();
            Assert.Equal(3, Game.GameManager.GetPizzaCollected());
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsVariable.TotalCrashes.ToString()));
            Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsVariable.TotalPizzaCollected.ToString()));
            Assert.Equal(tickets, PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString()));
            Assert.Equal(points, PlayerPrefs.GetInt(PlayerPrefsVariable.HighScore.ToString()));

            Assert.NotNull(Game.Find("NewGearUnlockedPopup"));
            Assert.Equal("Default", Screen<GameOverScreen>().gearUnlockLabel01.text);
            Run("tap OnClosePopup", "wait 4.6");
            Assert.Equal(string.Format("{0:n0}", points), Label("scoreLabel"));
            Assert.Equal("3", Label("pizzaLabel"));
            Assert.Equal(tickets.ToString(), Label("ticketCountLabel"));

            Run("tap OnPlayAgain");
            WaitFor(() => Game.State == "Game", 2f);
            Assert.Equal(0, Game.GameManager.GetPizzaCollected());
            CrashAndWaitForGameOver();
            Run("tap OnGoToTickets");
            Assert.Equal(new[] { "TitleScreen", "TicketsScreen" }, Game.Screens.Select(s => s.name));
            Assert.DoesNotContain("[error]", Output);
        }

        [Fact]
        public void Options_SoundLeaderboardCreditsTrustEClearDataAndClose()
        {
            Boot();
            PlayerPrefs.SetInt(PlayerPrefsVariable.HighScore.ToString(), 5000);
            Run("tap optionsButton", "wait 0.1", "tap audioToggle");
            Assert.True(MasterAudio.MixerMuted);
            Assert.True(Screen<OptionsScreen>().SoundIsOffClip.isPlaying);
            Run("tap audioToggle");
            Assert.False(MasterAudio.MixerMuted);
            Assert.Contains("VO.OptionsScreen.SoundOnButton", MasterAudio.PlayedSounds);

            Run("tap OnLeaderboardPress", "wait 0.4");
            Assert.Equal("Hard Hat Hank", Label("names0"));
            Assert.Equal("CHUCK", Label("names2"));
            Assert.Equal("5,000", Label("scores2"));
            Assert.Equal(Screen<LeaderboardScreen>().namePlayer, Game.Find("names2").GetComponent<UILabel>().color);
            Run("tap OnLeaderboardClose", "wait 0.4", "tap OnCreditsPress", "wait 0.4", "tap OnCreditsClose", "wait 0.4");
            Run("tap OnShowTrustELink");
            Assert.Contains("[url] " + OptionsScreen.TRUST_E_LINK, Output);

            Run("tap ClearData");
            Assert.False(PlayerPrefs.HasKey(PlayerPrefsVariable.HighScore.ToString()));
            Assert.False(AchievementManager.IsAchievementUnlocked(Achievement.FirstLaunchedApp));
            Run("tap OnClose");
            WaitFor(() => Top == "TitleScreen", 2f);
            Assert.DoesNotContain("[error]", Output);
        }

        [Fact]
        public void Tickets_CountAgeMathEmailCouponPoolsOncePerDayPrivacyAndClose()
        {
            Boot();
            PlayerPrefs.SetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 45);
            PlayerPrefs.SetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString(), 30);
            Run("tap ticketsButton", "wait 0.1");
            Assert.Equal("60", Label("ticketLabel"));
            Assert.Contains("SU :: Tickets", GoogleAnalytics.instance.Screens);
            Run("tap OnShowPrivacyPolicy");
            Assert.Contains("[url] " + TicketsScreen.PRIVACY_POLICY_URL, Output);

            Run("tap VerifyUserWouldLikeToRedeemTickets", "tap OnGetTickets");
            Assert.Equal("How old are you?", EtceteraAndroid.OpenDialog.Title);
            Run("answer 30");
            Assert.Equal("Are you an adult?", EtceteraAndroid.OpenDialog.Title);
            AnswerMathProblem();
            Run("answer kid@example.com", "answer KID@example.com");
            Assert.Equal("Confirm Email", EtceteraAndroid.OpenDialog.Title);
            Run("button Yes");
            WaitFor(() => EtceteraAndroid.OpenDialog != null && EtceteraAndroid.OpenDialog.Title == "Thanks!", 10f);
            Game.Frame();
            Assert.Equal("kid@example.com", Game.Email.Sent.Single().EmailAddress);
            Assert.Equal(60, Game.Email.Sent.Single().Tickets);
            Assert.Contains("[email] Queued coupon for 60 tickets to kid@example.com", Output);
            Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString()));
            Assert.Equal(15, PlayerPrefs.GetInt(PlayerPrefsVariable.CandyTicketsEarned.ToString()));

            Run("button Ok");
            PlayerPrefs.SetInt(PlayerPrefsVariable.JungleTicketsEarned.ToString(), 40);
            Run("tap VerifyUserWouldLikeToRedeemTickets", "tap OnGetTickets");
            Assert.Contains("already redeemed", EtceteraAndroid.OpenDialog.Message);
            Run("button Ok", "tap OnClose");
            WaitFor(() => Top == "TitleScreen", 2f);
            Assert.DoesNotContain("[error]", Output);
        }

        [Fact]
        public void WinterPark_SlideshowTapsAgeAndMathGatePurchasePromptAndClose()
        {
            Boot();
            Run("tap buyWinterPackButton", "tap BackgroundImage");
            UISprite background = Game.Find("BackgroundImage").GetComponent<UISprite>();
            Assert.Equal("splashPage_02", background.spriteName);
            Run("tap BackgroundImage", "tap BackgroundImage");
            Assert.Equal("splashPage_01", background.spriteName);
            WaitFor(() => background.spriteName == "splashPage_02", 4f);

            Run("tap BuyButton", "answer 12");
            Assert.Equal("We are not able to accept your answer at this time.", EtceteraAndroid.OpenDialog.Message);
            Run("button Ok", "wait 1.1", "tap BuyButton", "answer 30", "answer 1");
            Assert.Equal("Sorry", EtceteraAndroid.OpenDialog.Title);
            Run("button Ok", "wait 1.1", "tap BuyButton", "answer 30");
            AnswerMathProblem();
            Assert.Equal("Purchase Pack", EtceteraAndroid.OpenDialog.Title);
            Run("button Ok");
            Assert.Null(EtceteraAndroid.OpenDialog);
            Assert.Equal("WinterParkBuyScreen", Top);

            Run("tap CloseButtonPressed");
            Assert.Equal("TitleScreen", Top);
            Assert.True(Game.Find("playButton").GetComponent<BoxCollider>().enabled);
            Run("tap BuyButton");
            Assert.Null(EtceteraAndroid.OpenDialog);
        }

        [Fact]
        public void Reminders_LocalNotificationsScheduleResetReportAndPushNotificationDates()
        {
            Boot();
            string InDays(int days)
            {
                DateTime due = DateTime.Now.AddDays(days);
                return due.Month + "/" + due.Day + "/" + due.Year + "/";
            }
            Assert.StartsWith(InDays(3), PlayerPrefs.GetString(EndlessRunner.LookAtTicketsNotificationKey));
            Assert.StartsWith(InDays(7), PlayerPrefs.GetString(EndlessRunner.ComeBackNotificationKey));

            Run("tap DebugToggle");
            Assert.Equal("[BuyDLC] Not scheduled", Label("NotificationYeti"));
            Assert.StartsWith("[UseTickets] " + InDays(3), Label("NotificationTickets"));
            PlayerPrefs.SetString(EndlessRunner.LookAtTicketsNotificationKey, "1/2/2030/5/6");
            PlayerPrefs.SetString(EndlessRunner.ComeBackNotificationKey, "1/2/2030/5/6");
            Run("tap DebugToggle", "tap DebugToggle");
            Assert.Equal("[UseTickets] 1/2/2030/5/6", Label("NotificationTickets"));
            Assert.StartsWith("[ComeBack] " + InDays(7), Label("NotificationComeBack"));
            Run("tap ResetNotifications");
            Assert.StartsWith("[UseTickets] " + InDays(3), Label("NotificationTickets"));

            PushNotifications push = Singleton<PushNotifications>.Instance;
            push.SetupNotifications();
            Assert.Equal("NEVER EVER", push.GetYetiNotificationPlannedDate());
            Assert.StartsWith(InDays(3), push.GetUseTicketsNotificationPlannedDate());
            Assert.StartsWith(InDays(30), PlayerPrefs.GetString(PushNotifications.YetiNotificationKey));
        }

        [Fact]
        public void DebugPanel_AchievementGridUnlockByTapClearProgress()
        {
            Boot();
            Run("tap DebugToggle", "wait 0.1");
            Transform grid = Game.Find("OptionsGrid").transform;
            Assert.Equal(18, grid.childCount);
            Assert.Equal("FirstPlaceOnLeaderboard", grid.GetChild(0).Find("Label").GetComponent<UILabel>().text);
            Assert.False(grid.GetChild(0).Find("LockSprite").gameObject.activeSelf);
            Assert.False(AchievementManager.IsAchievementUnlocked(Achievement.Crash5));

            Run("tap LockSprite 1");
            Assert.True(AchievementManager.IsAchievementUnlocked(Achievement.Crash5));
            Assert.False(grid.GetChild(1).Find("LockSprite").gameObject.activeSelf);

            Run("tap ClearAchievementProgress");
            Assert.False(AchievementManager.IsAchievementUnlocked(Achievement.FirstPlaceOnLeaderboard));
            Assert.NotNull(Game.Find("LockSprite", 18));
            Assert.StartsWith("[ComeBack] ", Label("NotificationComeBack"));
        }

        [Fact]
        public void Analytics_ScreensNewUserLevelGearAchievementsCrashDistanceAndBestTickets()
        {
            Boot();
            StartRun("candyLevelSelect");
            string helmet = ShellManager.Instance.gearManager.GetCurrentHelmet().DisplayName;
            string board = ShellManager.Instance.gearManager.GetCurrentSkateboard().DisplayName;
            CrashAndWaitForGameOver();
            Run("tap OnGoToGearSelect");
            Assert.Equal("GearSelectScreen", Top);
            Game.Wait(1f);
            foreach (string hit in new[] { "screen:GearSelectScreen", "screen:LevelSelectOverlayScreen", "screen:GameplayScreen",
                "screen:GameOverScreen", "event:General/NewUser/Android", "event:Gameplay/LevelStarted/Candy",
                "event:Gameplay/GearUsed/" + helmet, "event:Gameplay/SkateboardUsed/" + board,
                "event:Gameplay/AchievementUnlocked/UsedGearSelect", "event:Gameplay/CrashDistance/0 to 50",
                "event:Gameplay/BestTicketsEarned/0 to 50" })
            {
                Assert.Contains(hit, Analytics.gua.Hits);
            }
            Assert.Contains("screen:GameplayScreen", Analytics.guaSecondary.Hits);
        }
    }
}
