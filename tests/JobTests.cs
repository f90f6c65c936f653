using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkateUniverse.Host;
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
            UISprite splash = ((Loader)UnityEngine.Object.FindObjectOfType(typeof(Loader))).Splash;
            Assert.True(splash.gameObject.activeInHierarchy);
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
            Assert.False(splash.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TitleScreen_IntroPlayOptionsTicketsWinterParkAndDebugMenu()
        {
            Boot();
            Game.Frame();
            UISprite logo = Screen<TitleScreen>().gameLogo;
            Assert.False(logo.enabled);
            WaitFor(() => logo.enabled, 2f);
            Assert.Contains("Music.TitleAndGear", MasterAudio.PlayedSounds);

            foreach (var (button, screen, close) in new[] { ("optionsButton", "OptionsScreen", "OnClose"),
                ("ticketsButton", "TicketsScreen", "OnClose"), ("buyWinterPackButton", "WinterParkBuyScreen", "CloseButtonPressed") })
            {
                Run("tap " + button);
                Assert.Equal(screen, Top);
                Assert.False(Screen<TitleScreen>().playButton.GetComponent<BoxCollider>().enabled);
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
            Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(global::Game.Track.TrackSegment)), s => s.name == "Dynamic#0_Source=JungleStarter");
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
            Assert.InRange(MasterAudio.PlayedSounds.Count(s => s == "SFX.GameOver.TicketHit"), 1, tickets / 20);
            Assert.InRange(MasterAudio.PlayedSounds.Count(s => s == "SFX.GameOver.PointsTicker"), 1, 3 + points / 50 + 1);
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
        public void Tickets_CountAgeMathEmailCouponPoolsPrivacyAndClose()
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

            Run("button Ok", "online off", "wait 0.1", "online on", "wait 0.1");
            Assert.Null(EtceteraAndroid.OpenDialog);
            Assert.Single(Game.Email.Sent);

            Run("tap OnClose");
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

            Run("tap BuyButton", "answer 30", "answer Cancel", "wait 1.1", "tap BuyButton", "answer 30");
            Assert.Equal("Are you an adult?", EtceteraAndroid.OpenDialog.Title);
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

        [Fact]
        public void TrackEditor_ExporterWritesTrackDataTheGameReadsAndGridPlacesAnObject()
        {
            Engine.Reset();
            GameObject segment = new GameObject("EditorTrack");
            TrackSegmentTags tags = segment.AddComponent<TrackSegmentTags>();
            tags.Tags = new System.Collections.Generic.List<TrackSegmentTags.TrackTags> { TrackSegmentTags.TrackTags.Easy };
            tags.EnvironmentTag = TrackSegmentTags.TrackTags.CustomEnvironment;
            GameObject Piece(string container, string name, float z)
            {
                Transform parent = segment.transform.Find(container) ?? new GameObject(container).transform;
                parent.SetParent(segment.transform, false);
                GameObject piece = new GameObject(name);
                piece.transform.SetParent(parent, false);
                piece.transform.localPosition = new Vector3(0f, 0f, z);
                return piece;
            }
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(-2f, 0f, -20f), new Vector3(2f, 0f, -20f), new Vector3(-2f, 0f, 20f), new Vector3(2f, 0f, 20f) };
            Piece("Ground", "TrackGround", 20f).AddComponent<MeshFilter>().sharedMesh = mesh;
            Piece("Obstacles", "LongBlock1x", 30f);
            Piece("Obstacles", "Pizza", 10f);
            Piece("Environment", "LeafPlant1x", 5f);
            TrackExporter exporter = new GameObject("Exporter").AddComponent<TrackExporter>();
            exporter.TrackSegments = new[] { segment };

            string directory = Directory.CreateTempSubdirectory().FullName;
            string current = Directory.GetCurrentDirectory();
            Directory.CreateDirectory(Path.Combine(directory, "Assets", "Resources"));
            try
            {
                Directory.SetCurrentDirectory(directory);
                exporter.Serialize();
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(TrackDataRoot));
            TrackData track;
            using (var stream = File.OpenRead(Path.Combine(directory, "Assets", "Resources", "trackData.xml")))
            {
                track = ((TrackDataRoot)serializer.Deserialize(stream)).allTracks.Single();
            }
            Directory.Delete(directory, true);
            Assert.Equal("EditorTrack", track.Name);
            Assert.Equal(new[] { TrackSegmentTags.TrackTags.Easy }, track.TrackTags);
            Assert.Equal(TrackSegmentTags.TrackTags.CustomEnvironment, track.EnvironmentUsed);
            Assert.Equal(new[] { "Pizza", "LongBlock1x" }, track.Obstacles.Select(o => o.PrefabName));
            Assert.Equal(30f, track.Obstacles[1].Position.z);
            Assert.Equal("TrackGround", track.Ground.Single().PrefabName);
            Assert.Equal("LeafPlant1x", track.Environment.Single().PrefabName);
            Assert.Equal(0f, track.BottomEdge);
            Assert.Equal(40f, track.TopEdge);

            GameObject board = new GameObject("Board");
            board.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-3f, 0f, -15f), new Vector3(3f, 0f, 15f) };
            Game.Track.TrackGrid grid = board.AddComponent<Game.Track.TrackGrid>();
            grid.m_tilePrefab = new GameObject("Tile");
            Engine.Step(GameHost.FrameTime);
            Assert.Equal(new Vector3(0f, 0f, 10f), grid.m_tilePrefab.transform.localPosition);
            GameObject other = new GameObject("Other");
            grid.PlaceObjectAtGridPosition(0, 0, other);
            Assert.Equal(new Vector3(-2f, 0f, 14f), other.transform.localPosition);
        }

        [Fact]
        public void SceneBehaviours_FollowMoveLookBatchAnimateAndIntroMovie()
        {
            Engine.Reset();
            GameObject target = new GameObject("Target");
            GameObject Make<T>(string name, Action<T> setup) where T : MonoBehaviour
            {
                GameObject go = new GameObject(name);
                go.SetActive(false);
                setup(go.AddComponent<T>());
                go.SetActive(true);
                return go;
            }
            GameObject clouds = Make<Clouds>("Clouds", c => c.FollowTarget = target);
            clouds.transform.position = new Vector3(1f, 2f, 5f);
            GameObject trail = Make<TrailRendererFollow>("Trail", t => t.FollowTarget = target);
            GameObject flyby = Make<TestCameraFlyby>("Flyby", f => { });
            GameObject looker = Make<LookAt>("Looker", l => l.Target = target);
            looker.transform.position = new Vector3(0f, 0f, -5f);
            ParticleSystem smoke = new GameObject("Smoke").AddComponent<ParticleSystem>();
            GameObject train = Make<YetiTrainMover>("Train", y => y.SmokeParticles = smoke);
            GameObject batch = new GameObject("Batch");
            Make<StaticBatchTesting>("Batcher", b => b.BatchTarget = batch);
            GameObject sequence = new GameObject("Sequence");
            MeshRenderer renderer = sequence.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material();
            AnimatedTexture animated = null;
            Make<AnimatedTexture>("Animated", a =>
            {
                animated = a;
                a.m_animationSequence = new System.Collections.Generic.List<Texture>();
                foreach (string frame in new[] { "02", "00", "01" })
                {
                    a.m_animationSequence.Add(new Texture2D(1, 1) { name = "LaunchAnimationSequence_" + frame });
                }
            }).AddComponent<MeshRenderer>().sharedMaterial = new Material();
            Make<IntroScreen>("Intro", i => { });

            Engine.Step(GameHost.FrameTime);
            target.transform.position = new Vector3(4f, 5f, 20f);
            target.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Input.PressKey(KeyCode.Space);
            Engine.Step(GameHost.FrameTime);
            Assert.Equal(25f, clouds.transform.position.z);
            Assert.Equal(target.transform.position, trail.transform.position);
            Assert.Equal(target.transform.rotation, trail.transform.rotation);
            Assert.Equal(2f, flyby.transform.position.z);
            Assert.Equal(Quaternion.LookRotation(looker.transform.position - target.transform.position), looker.transform.rotation);
            Assert.True(train.transform.position.x < -0.2f);
            Assert.False(smoke.gameObject.activeSelf);
            Assert.Equal(3f, batch.transform.position.x);

            animated.StartAnimation();
            for (int i = 0; i < 30; i++)
            {
                Engine.Step(GameHost.FrameTime);
            }
            Assert.True(animated.AnimationComplete);
            Assert.Equal("LaunchAnimationSequence_02", animated.GetComponent<MeshRenderer>().material.mainTexture.name);
            Assert.Contains("[movie] LaunchAnimation.mov", Output);
            Assert.Null(GameObject.FindObjectOfType(typeof(IntroScreen)));
        }
    }
}
