using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Game.Player;
using Game.Track;
using Global;
using Shell;
using SkateUniverse.Host;
using UnityEngine;
using Xunit;
using Tags = TrackSegmentTags.TrackTags;

namespace SkateUniverse.Tests
{
    /// <summary>Rules that need the game's scene: the game manager, the factory, the screens' flows.</summary>
    public class SceneRuleTests : RuleTest
    {
        /// <summary>Only the scenes, built in the first frame (the title would come 5 s later).</summary>
        private void Scene()
        {
            Game = new GameHost(7);
            Game.Boot();
        }

        private void Dialog(string title, string text)
        {
            EtceteraAndroid.Dialog dialog = EtceteraAndroid.OpenDialog;
            Assert.True(dialog != null, Output);
            Assert.Equal(title, dialog.Title);
            Assert.Contains(text, dialog.Message);
        }

        private int MathAnswer()
        {
            Match sum = Regex.Match(EtceteraAndroid.OpenDialog.Message, @"(\d+) \+ (\d+) =");
            return int.Parse(sum.Groups[1].Value) + int.Parse(sum.Groups[2].Value);
        }

        private void Refused()
        {
            Dialog("Sorry", "We are not able to accept your answer at this time.");
            Run("button Ok");
        }

        [Fact]
        public void PointsAndTickets_BandsRoundUpToTwentyAndCapAt500()
        {
            Scene();
            Game.GameManager gm = Game.GameManager;
            gm.ChangeLevel(Level.Jungle);
            Func<int, int, string> score = (distance, pizza) =>
            {
                gm.UpdatePizzaCollected(0);
                for (int i = 0; i < pizza; i++)
                {
                    gm.HandleOnCoinCollected(false);
                }
                gm.UpdateDistanceTravelled(distance + 0.9f);
                return gm.GetCalculatedPointsTotal() + "/" + gm.GetCalculatedTicketTotal();
            };

            Assert.Equal("0/0", score(0, 0));
            Assert.Equal("35/20", score(2, 1));
            Assert.Equal("145/20", score(10, 3));
            Assert.Equal("990/60", score(99, 0));
            Assert.Equal("1000/60", score(100, 0));
            Assert.Equal("4000/160", score(400, 0));
            Assert.Equal("5000/200", score(500, 0));
            Assert.Equal("8000/260", score(800, 0));
            Assert.Equal("10000/300", score(1000, 0));
            Assert.Equal("17500/400", score(1750, 0));
            Assert.Equal("20195/420", score(2000, 13));
            Assert.Equal("30000/500", score(3000, 0));
            gm.ChangeLevel(Level.Snow);
            Assert.Equal("145/20", score(10, 3));
        }

        [Fact]
        public void NewSegments_AskForTheTagOfTheParkAndDistance()
        {
            Scene();
            Game.GameManager gm = Game.GameManager;
            TrackManager tracks = gm.trackManager;
            foreach (Tags tag in Enum.GetValues(typeof(Tags)))
            {
                Pools(tracks)[tag] = new List<TrackData> { Track(tag.ToString(), 0f, 10f) };
            }
            tracks.Reset();
            Func<int, string> next = distance =>
            {
                gm.UpdateDistanceTravelled(distance);
                gm.HandleOnEnteredNewTrackSegment(this, new NewSegmentArgs { Segment = -1 });
                TrackSegment newest = UnityEngine.Object.FindObjectsOfType(typeof(TrackSegment)).Cast<TrackSegment>()
                    .OrderBy(s => s.GeneratedId).Last();
                return newest.name.Substring(newest.name.IndexOf("Source=") + 7);
            };

            gm.ChangeLevel(Level.Jungle);
            Assert.Equal(new[] { "Easy", "Easy", "Boxcars", "Boxcars", "Pillars", "Pillars", "Hard" },
                new[] { 0, 40, 41, 150, 151, 350, 351 }.Select(next));

            gm.ChangeLevel(Level.Candy);
            Assert.Equal(new[] { "Boxcars", "Pillars", "Pillars", "Boxcars", "Boxcars", "Pillars", "Pillars", "Boxcars", "Boxcars", "Hard", "Hard",
                    "Easy", "Easy", "Hard" },
                new[] { 5, 6, 50, 51, 150, 151, 250, 251, 400, 401, 500, 501, 600, 601 }.Select(next));

            gm.ChangeLevel(Level.Snow);
            gm.StartTrackingDistance();
            gm.StopTrackingDistance();
            string[] snow = Enumerable.Range(0, 25).Select(i => next(1000)).ToArray();
            Assert.Equal(new[] { "Easy", "Boxcars", "Boxcars", "Boxcars", "Towers", "Towers", "Boxcars", "Boxcars", "Boxcars", "Towers", "Towers",
                    "Towers", "IceLake", "IceLake", "Boxcars", "Boxcars", "Boxcars", "Boxcars", "Towers", "IceLake", "Boxcars", "Boxcars", "IceLake",
                    "Hard", "Hard" }.Select(t => "SnowLevel" + t), snow);
        }

        [Fact]
        public void ObjectFactory_SwapsCandyPlantsSnowGoldfishAndMakesNothingOfUnknownNames()
        {
            Scene();
            ObjectFactory factory = ObjectFactory.Instance;

            ObjectFactory.SetActiveLevel(Level.Jungle);
            Assert.StartsWith("LeafPlant1x", factory.GetObject("LeafPlant1x").name);
            GameObject pizza = factory.GetObject("Pizza");
            Assert.StartsWith("Pizza", pizza.name);
            Assert.Equal(CoinType.Pizza, pizza.GetComponent<PizzaObject>().CustomCoinType);
            Assert.True(pizza.GetComponent<PizzaObject>().IsPickup);

            ObjectFactory.SetActiveLevel(Level.Candy);
            var candy = Enumerable.Range(0, 30).Select(i => Regex.Replace(factory.GetObject("LeafPlant1x").name, @"\(Clone\)", "")).Distinct();
            Assert.Equal(new[] { "GumdropBlue", "GumdropOrange", "GumdropRed" }, candy.OrderBy(n => n));
            GameObject bush = factory.GetObject("Bush1x");
            Assert.Equal(new[] { typeof(Transform) }, bush.GetComponents<Component>().Select(c => c.GetType()));

            ObjectFactory.SetActiveLevel(Level.Snow);
            GameObject goldfish = factory.GetObject("Pizza");
            Assert.StartsWith("WinterGoldfish", goldfish.name);
            Assert.Equal(CoinType.Goldfish, goldfish.GetComponent<PizzaObject>().CustomCoinType);

            GameObject unknown = factory.GetObject("NoSuchPiece");
            Assert.Equal(new[] { typeof(Transform) }, unknown.GetComponents<Component>().Select(c => c.GetType()));
            Assert.Contains("[log] ObjectFactory :: No key for[NoSuchPiece]", Output);
        }

        [Fact]
        public void Tickets_RefusedOfflineWithoutTicketsTwiceADayUnder13WrongAnswerAndDifferentEmails_SilentServerFailsRepeatedSendReplaces()
        {
            Boot();
            PlayerPrefs.SetInt("JungleTicketsEarned", 0);
            PlayerPrefs.SetInt("CandyTicketsEarned", 45);
            Run("tap ticketsButton");
            Assert.Equal("40", Label("ticketLabel"));

            Run("online off", "wait 0.1", "tap VerifyUserWouldLikeToRedeemTickets");
            Dialog("Sorry", "You must be online to redeem your tickets.");
            Assert.Null(Game.Find("areYouSureUI"));
            Run("button Ok", "online on", "wait 0.1", "tap VerifyUserWouldLikeToRedeemTickets");
            Assert.Null(EtceteraAndroid.OpenDialog);
            Assert.NotNull(Game.Find("areYouSureUI"));

            PlayerPrefs.SetInt("CandyTicketsEarned", 19);
            Run("tap OnGetTickets");
            Dialog("Sorry!", "You don't have any tickets to redeem at this time!");
            Run("button Ok");
            PlayerPrefs.SetInt("CandyTicketsEarned", 45);
            PlayerPrefs.SetString("LastRedeemed", DateTime.Now.ToString("u"));
            Run("tap OnGetTickets");
            Dialog("Sorry!", "You've already redeemed your tickets for today.");
            Run("button Ok");
            PlayerPrefs.SetString("LastRedeemed", DateTime.Now.AddDays(-1).ToString("u"));

            Run("tap OnGetTickets");
            Dialog("How old are you?", "Please enter your age:");
            Run("answer 12");
            Refused();
            Run("tap VerifyUserWouldLikeToRedeemTickets", "tap OnGetTickets", "answer 13");
            Dialog("Are you an adult?", "math problem");
            Run("answer " + (MathAnswer() + 1));
            Refused();

            Run("tap VerifyUserWouldLikeToRedeemTickets", "tap OnGetTickets", "answer 13");
            Run("answer " + MathAnswer());
            Dialog("Email Me Tickets", "Enter your email");
            Run("answer kid@example.com");
            Dialog("Confirm Email", "Please confirm");
            Run("answer kid@example.org");
            Dialog("Sorry", "Those email addresses don't match.");
            Run("button Ok");
            Dialog("Email Me Tickets", "Enter your email");
            Run("answer kid@example.com", "answer  KID@Example.com ");
            Dialog("Confirm Email", "Sending 40 to \n kid@example.com \n Is this correct?");
            Run("button No");
            Dialog("Email Me Tickets", "Enter your email");
            Run("answer Cancel", "wait 0.5");
            Assert.Empty(Game.Email.Sent);
            Assert.Equal(45, PlayerPrefs.GetInt("CandyTicketsEarned"));

            // A second send replaces one still waiting for its token: one coupon.
            SalesforceEmail.Instance.SendEmail("kid@example.com", 40);
            SalesforceEmail.Instance.SendEmail("kid@example.com", 40);
            WaitFor(() => Output.Contains("Successfully queued email!"), 5f);
            Assert.Single(Game.Email.Sent);

            // A send the server never answers is reported failed after the 15 s wait (and again when its connection drops).
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            SalesforceEmail.Instance.hostEndpoint = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
            Run("tap VerifyUserWouldLikeToRedeemTickets", "tap OnGetTickets", "answer 13");
            Run("answer " + MathAnswer(), "answer kid@example.com", "answer kid@example.com", "button Yes");
            WaitFor(() => EtceteraAndroid.OpenDialog != null, 16f);
            Dialog("Error", "There was a problem processing your ticket request.");
            Run("button Ok");
            silent.Stop();
            WaitFor(() => EtceteraAndroid.OpenDialog != null, 5f);
            Run("button Ok");
        }

        [Fact]
        public void WinterParkGate_AgeAndMathThenAPurchasePromptThatNeverUnlocks()
        {
            Boot();
            AchievementManager.RefreshAchievementStatusAfterCacheClear();
            Assert.False(AchievementManager.IsWinterParkUnlocked());
            Run("tap buyWinterPackButton");
            Assert.Equal("WinterParkBuyScreen", Top);

            Run("tap BuyButton");
            Dialog("How old are you?", "Please enter your age:");
            Run("answer 12");
            Refused();
            Run("tap BuyButton");
            Assert.Null(EtceteraAndroid.OpenDialog);

            Run("wait 1", "tap BuyButton", "answer 30");
            Dialog("Are you an adult?", "math problem");
            Run("answer " + (MathAnswer() + 1));
            Refused();

            foreach (string button in new[] { "Ok", "Cancel" })
            {
                Run("wait 1", "tap BuyButton", "answer 30");
                Run("answer " + MathAnswer());
                Dialog("Purchase Pack", "Click Ok to purchase Yeti River Run.");
                Run("button " + button, "wait 0.5");
                Assert.Null(EtceteraAndroid.OpenDialog);
                Assert.False(AchievementManager.IsWinterParkUnlocked());
                Assert.Equal("false", PlayerPrefs.GetString("PurchasedWinterDLC"));
                Assert.Equal("WinterParkBuyScreen", Top);
            }

            Run("tap CloseButtonPressed");
            Assert.Equal("TitleScreen", Top);
        }

        [Fact]
        public void Crash_AddsSessionStatsUnlocksWhatTheyReachAndKeepsOnlyBeatenBests()
        {
            Boot();
            var totals = new[] { PlayerPrefsVariable.TotalRampsJumped, PlayerPrefsVariable.TotalObstaclesDuckedUnder, PlayerPrefsVariable.TotalPointsEarned,
                PlayerPrefsVariable.TotalPizzaCollected, PlayerPrefsVariable.TotalGoldfishCollected, PlayerPrefsVariable.TotalJumps,
                PlayerPrefsVariable.TotalCrashes, PlayerPrefsVariable.TotalSuperJumps };
            var before = new Dictionary<PlayerPrefsVariable, int>();
            foreach (PlayerPrefsVariable total in totals)
            {
                before[total] = total == PlayerPrefsVariable.TotalCrashes ? 4 : total == PlayerPrefsVariable.TotalGoldfishCollected ? 24 : 2;
                PlayerPrefs.SetInt(total.ToString(), before[total]);
            }
            PlayerPrefs.SetInt("JungleTicketsEarned", 300);
            PlayerPrefs.SetInt("CandyTicketsEarned", 7);
            PlayerPrefs.SetInt("HighScore", 9000);

            StartRun();
            WaitFor(() => Game.State == "PlayerCrashed", 8f);
            Game.GameManager gm = Game.GameManager;
            var session = totals.ToDictionary(t => t, t => gm.PlayerCharacter.GetSessionStat(t));
            Assert.Equal(1, session[PlayerPrefsVariable.TotalCrashes]);
            gm.UpdatePizzaCollected(0);
            gm.UpdateDistanceTravelled(501);
            WaitFor(() => Top == "GameOverScreen", 5f);
            Game.Wait(0.1f);

            Assert.Equal(totals.Select(t => before[t] + session[t]), totals.Select(t => PlayerPrefs.GetInt(t.ToString())));
            var unlocked = new[] { Achievement.Crash5, Achievement.Crash50, Achievement.TotalGoldfish10, Achievement.TotalGoldfish25,
                Achievement.Skate500, Achievement.Skate1000 }.Where(AchievementManager.IsAchievementUnlocked);
            Assert.Equal(new[] { Achievement.Crash5, Achievement.TotalGoldfish10, Achievement.Skate500 }, unlocked);
            Assert.Equal("true", PlayerPrefs.GetString("Crash5"));
            Assert.Contains("event:Gameplay/CrashDistance/501 to 750", Analytics.gua.Hits);

            Assert.Equal(new[] { 300, 7, 9000 }, new[] { "JungleTicketsEarned", "CandyTicketsEarned", "HighScore" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.DoesNotContain(Analytics.gua.Hits, h => h.Contains("BestTicketsEarned"));
            PlayerPrefs.SetInt("JungleTicketsEarned", 100);
            PlayerPrefs.SetInt("HighScore", 5000);
            Run("tap OnExit");
            Assert.Equal(new[] { 200, 7, 5010 }, new[] { "JungleTicketsEarned", "CandyTicketsEarned", "HighScore" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.Contains("event:Gameplay/BestTicketsEarned/101 to 200", Analytics.gua.Hits);
        }
    }
}
