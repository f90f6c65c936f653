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
    }
}
