using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Game.States;
using Game.Track;
using Global;
using Metagame;
using Shell;
using UnityEngine;
using Xunit;
using Tags = TrackSegmentTags.TrackTags;

namespace SkateUniverse.Tests
{
    /// <summary>Helpers the rule tests share.</summary>
    public abstract class RuleTest : GameTest
    {
        /// <summary>An empty engine, PlayerPrefs in memory only, no achievement registered.</summary>
        protected static void Fresh()
        {
            Engine.Reset();
            PlayerPrefs.Load(null);
            ((IDictionary)typeof(AchievementManager).GetField("achievementStatus", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null)).Clear();
        }

        protected static void AddAchievements(params Achievement[] ids)
        {
            foreach (Achievement id in ids)
            {
                AchievementManager.AddAchievement(new AchievementData { Id = id });
            }
        }

        /// <summary>The track manager's pools by tag (private: the data file decides them otherwise).</summary>
        protected static Dictionary<Tags, List<TrackData>> Pools(TrackManager manager)
        {
            return (Dictionary<Tags, List<TrackData>>)typeof(TrackManager)
                .GetField("sortedTrackData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        }

        protected static TrackData Track(string name, float bottom, float top, Tags environment = Tags.CustomEnvironment)
        {
            return new TrackData { Name = name, BottomEdge = bottom, TopEdge = top, EnvironmentUsed = environment, TrackTags = new List<Tags>() };
        }

        /// <summary>SerializedDate text of now + days (+ minutes added to the minute field, as the code does).</summary>
        protected static string Date(int days, int plusMinutes = 0)
        {
            DateTime d = DateTime.Now.AddDays(days);
            return d.Month + "/" + d.Day + "/" + d.Year + "/" + d.Hour + "/" + (d.Minute + plusMinutes);
        }

        /// <summary>Runs the action and checks the date it leaves, allowing a minute turning meanwhile.</summary>
        protected static void AssertDate(int days, int plusMinutes, Func<string> read, Action act = null)
        {
            string before = Date(days, plusMinutes);
            act?.Invoke();
            string actual = read();
            Assert.Contains(actual, new[] { before, Date(days, plusMinutes) });
        }

        protected static GameObject Child(GameObject parent, string name, float z)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(0f, 0f, z);
            return go;
        }
    }

    /// <summary>Rules of the game's parts that need no scene.</summary>
    public class LogicRuleTests : RuleTest
    {
        private class FakeState : IState
        {
            private readonly string name;
            private readonly List<string> log;

            public FakeState(string name, List<string> log)
            {
                this.name = name;
                this.log = log;
            }

            public void OnStateEntered(int fromState) { log.Add(name + " entered from " + fromState); }
            public void OnStateExited(int toState) { log.Add(name + " exited to " + toState); }
            public void OnStateSuspended(int toState) { log.Add(name + " suspended for " + toState); }
            public void OnStateResumed(int fromState) { log.Add(name + " resumed from " + fromState); }
        }

        [Fact]
        public void StateMachine_PushSuspendsPopResumesChangeExitsAll()
        {
            var log = new List<string>();
            var machine = new StateMachine();
            machine.BindState(1, new FakeState("A", log));
            machine.BindState(2, new FakeState("B", log));
            machine.BindState(3, new FakeState("C", log));
            machine.OnGameStateEntered += (s, e) => log.Add("event entered " + e.PreviousState);
            machine.OnGameStateExited += (s, e) => log.Add("event exited " + e.PreviousState);
            machine.OnGameStateSuspended += (s, e) => log.Add("event suspended " + e.PreviousState);
            machine.OnGameStateResumed += (s, e) => log.Add("event resumed " + e.PreviousState);

            machine.PushState(1);
            machine.PushState(2);
            machine.PopState();
            machine.PushState(2);
            machine.ChangeState(3);

            Assert.Equal(new[]
            {
                "A entered from -1", "event entered 1",
                "A suspended for 2", "event suspended 1", "B entered from 1", "event entered 2",
                "B exited to 1", "event exited 2", "A resumed from 2", "event resumed 1",
                "A suspended for 2", "event suspended 1", "B entered from 1", "event entered 2",
                "B exited to 3", "event exited 2", "A exited to 3", "event exited 1", "C entered from -1", "event entered 3",
            }, log);
        }

        [Fact]
        public void AchievementManager_UnlocksOnceSavesReloadsAndClears()
        {
            Fresh();
            Assert.False(AchievementManager.IsWinterParkUnlocked());
            PlayerPrefs.SetString("Crash5", "True");
            AddAchievements(Achievement.Crash5, Achievement.PurchasedWinterDLC);
            Assert.True(AchievementManager.IsAchievementUnlocked(Achievement.Crash5));
            Assert.False(AchievementManager.IsWinterParkUnlocked());

            Assert.True(AchievementManager.UnlockAchievement(Achievement.PurchasedWinterDLC));
            Assert.False(AchievementManager.UnlockAchievement(Achievement.PurchasedWinterDLC));
            Assert.True(AchievementManager.IsWinterParkUnlocked());
            Assert.Equal(new[] { "event:Gameplay/AchievementUnlocked/PurchasedWinterDLC" }, Analytics.gua.Hits);
            Assert.False(PlayerPrefs.HasKey("PurchasedWinterDLC"));

            AchievementManager.SaveAchievements();
            Assert.Equal("true", PlayerPrefs.GetString("PurchasedWinterDLC"));
            Assert.Equal("true", PlayerPrefs.GetString("Crash5"));
            var reloaded = new AchievementData { Id = Achievement.PurchasedWinterDLC };
            AchievementManager.AddAchievement(reloaded);
            Assert.True(reloaded.Unlocked);

            PlayerPrefs.DeleteAll();
            AchievementManager.RefreshAchievementStatusAfterCacheClear();
            Assert.False(AchievementManager.IsWinterParkUnlocked());
            Assert.False(AchievementManager.IsAchievementUnlocked(Achievement.Crash5));
        }

        private static GearData Gear(int id, GearData.GearType type, params Achievement[] needs)
        {
            return new GearData { Id = id, gearType = type, UnlockAchievements = needs.ToList() };
        }

        [Fact]
        public void GearManager_WrapsUnlocksFromAchievementsSortsUnlockedFirstAndKeepsActiveGear()
        {
            Fresh();
            PlayerPrefs.SetString("UsedGearSelect", "true");
            AddAchievements(Achievement.UsedGearSelect, Achievement.Crash5, Achievement.Duck30);
            PlayerPrefs.SetInt("ActiveHelmet", 1);
            var gear = new GearManager();
            var changed = new List<string>();
            ((IGearManager)gear).OnGearChanged += (s, e) => changed.Add(((GearEventArgs)e).Gear.gearType + " " + ((GearEventArgs)e).Gear.Id);

            var helmets = new[] { Gear(5, GearData.GearType.Helmet, Achievement.UsedGearSelect), Gear(1, GearData.GearType.Helmet, Achievement.Crash5),
                Gear(2, GearData.GearType.Helmet, Achievement.UsedGearSelect, Achievement.Duck30), Gear(3, GearData.GearType.Helmet) };
            foreach (GearData helmet in helmets)
            {
                gear.AddGear(helmet);
            }
            gear.AddGear(Gear(1, GearData.GearType.Skateboard));
            gear.AddGear(Gear(2, GearData.GearType.Skateboard));
            Assert.Equal(new[] { true, false, false, true }, helmets.Select(h => h.Unlocked));
            Assert.Equal(1, gear.GetCurrentHelmet().Id);

            Assert.Equal(new[] { 3, 5, 1, 2 }, gear.GetHelmets().Select(h => h.Id));
            Assert.DoesNotContain(helmets, h => h.NewUnlock);

            gear.GoToNextHelmet();
            gear.GoToNextHelmet();
            gear.GoToNextHelmet();
            Assert.Equal(0, PlayerPrefs.GetInt("ActiveHelmet"));
            gear.GoToPreviousHelmet();
            Assert.Equal(3, PlayerPrefs.GetInt("ActiveHelmet"));
            gear.GoToPreviousSkateboard();
            Assert.Equal(1, PlayerPrefs.GetInt("ActiveSkateboard"));
            gear.GoToNextSkateboard();
            Assert.Equal(0, PlayerPrefs.GetInt("ActiveSkateboard"));
            gear.GoToPreviousSkateboard();
            Assert.Equal(new[] { "Helmet 1", "Helmet 2", "Helmet 3", "Helmet 2", "Skateboard 2", "Skateboard 1", "Skateboard 2" }, changed);

            AchievementManager.UnlockAchievement(Achievement.Duck30);
            Assert.Equal(new[] { 2, 3, 5, 1 }, gear.GetHelmets().Select(h => h.Id));
            Assert.Equal(new[] { 2 }, helmets.Where(h => h.NewUnlock).Select(h => h.Id));
            Assert.False(helmets[1].Unlocked);

            var next = new GearManager();
            Assert.Equal(3, next.GetCurrentHelmetIndex());
            Assert.Equal(1, next.GetCurrentSkateboardIndex());
        }

        private static string[] ShowLeaderboard()
        {
            GameObject panel = new GameObject("leaderboardPanel");
            panel.SetActive(false);
            LeaderboardScreen screen = panel.AddComponent<LeaderboardScreen>();
            screen.names = Enumerable.Range(0, 6).Select(i => Child(panel, "names" + i, 0).AddComponent<UILabel>()).ToArray();
            screen.scores = Enumerable.Range(0, 6).Select(i => Child(panel, "scores" + i, 0).AddComponent<UILabel>()).ToArray();
            screen.icons = Enumerable.Range(0, 6).Select(i => Child(panel, "icons" + i, 0).AddComponent<UISprite>()).ToArray();
            screen.nameNPC = Color.white;
            screen.namePlayer = Color.yellow;
            panel.SetActive(true);
            return Enumerable.Range(0, 6).Select(i => screen.names[i].text + " " + screen.scores[i].text + " " + screen.icons[i].spriteName
                + (screen.names[i].color == Color.yellow ? " (player)" : "")).ToArray();
        }

        [Fact]
        public void Leaderboard_OrdersByScoreWithThePlayersHighScore()
        {
            Fresh();
            Func<int, string> n = score => string.Format("{0:n0}", score);
            string[] others = { "Hard Hat Hank " + n(9056) + " hankIcon", "Mr Munch " + n(7654) + " munchIcon", "Zoe " + n(4700) + " zoeIcon",
                "Helen Henny " + n(2325) + " hellenIcon", "Steve Waters " + n(1251) + " steveIcon" };

            Assert.Equal(others.Append("CHUCK 0 chuckIcon (player)"), ShowLeaderboard());

            PlayerPrefs.SetInt("HighScore", 5000);
            Assert.Equal(others.Take(2).Append("CHUCK " + n(5000) + " chuckIcon (player)").Concat(others.Skip(2)), ShowLeaderboard());
        }

        [Fact]
        public void TrackManager_LinesUpSegmentsDisposesOlderResetsAndNeedsAnEnvironment()
        {
            Fresh();
            GameObject container = new GameObject("Tracks");
            var tracks = new TrackManager(container);
            Dictionary<Tags, List<TrackData>> pools = Pools(tracks);
            pools[Tags.Caves] = new List<TrackData> { Track("Short", 0f, 25f) };
            pools[Tags.Awesome] = new List<TrackData> { Track("Long", -10f, 70f) };
            Func<string[]> segments = () =>
            {
                Engine.Step(0f);
                return container.transform.Cast<Transform>().Select(t => t.name + " z=" + t.position.z).ToArray();
            };

            tracks.AppendNewTrackSegments(1, Tags.Caves);
            tracks.AppendNewTrackSegments(2, Tags.Awesome);
            tracks.AppendNewTrackSegments(1, Tags.Caves);
            Assert.Equal(new[] { "Dynamic#0_Source=Short z=0", "Dynamic#1_Source=Long z=25", "Dynamic#2_Source=Long z=105", "Dynamic#3_Source=Short z=185" },
                segments());

            tracks.SetActiveTrack(2);
            tracks.AppendNewTrackSegments(1, Tags.Caves);
            Assert.Equal(new[] { "Dynamic#2_Source=Long z=105", "Dynamic#3_Source=Short z=185", "Dynamic#4_Source=Short z=210" }, segments());

            tracks.Reset();
            Assert.Empty(segments());
            tracks.AppendNewTrackSegments(1, Tags.Awesome);
            tracks.AppendNewTrackSegments(1, Tags.Caves);
            Assert.Equal(new[] { "Dynamic#5_Source=Long z=0", "Dynamic#6_Source=Short z=80" }, segments());

            pools[Tags.EnvironmentWinterPit].Clear();
            var error = Assert.Throws<UnityException>(() => tracks.BuildTrackFromData(Track("NoScenery", 0f, 60f, Tags.EnvironmentWinterPit)));
            Assert.Equal("Missing environment :EnvironmentWinterPit", error.Message);
        }

        [Fact]
        public void PushNotifications_PlanYetiAndTicketDatesKeepSavedOnesAndNeverOnceBought()
        {
            Fresh();
            var date = new SerializedDate();
            date.Deserialize("12/31/2030/23/59");
            Assert.Equal(new[] { 12, 31, 2030, 23, 59 }, new[] { date.Month, date.Day, date.Year, date.Hour, date.Minute });
            Assert.Equal("12/31/2030/23/59", date.Serialize());

            AddAchievements(Achievement.PurchasedWinterDLC);
            PlayerPrefs.SetString(PushNotifications.YetiNotificationKey, "1/2/2031/3/4");
            var push = new GameObject("PushNotifications").AddComponent<PushNotifications>();
            AssertDate(3, 0, push.GetUseTicketsNotificationPlannedDate, push.SetupNotifications);
            Assert.Equal("1/2/2031/3/4", push.GetYetiNotificationPlannedDate());
            Assert.Equal("1/2/2031/3/4", PlayerPrefs.GetString(PushNotifications.YetiNotificationKey));
            Assert.Equal(push.GetUseTicketsNotificationPlannedDate(), PlayerPrefs.GetString(PushNotifications.LookedAtTicketNotificationKey));

            AssertDate(30, 2, push.GetYetiNotificationPlannedDate, push.ResetNotifications);
            AssertDate(3, 2, push.GetUseTicketsNotificationPlannedDate);
            AssertDate(30, 2, () => PlayerPrefs.GetString(PushNotifications.YetiNotificationKey));

            AchievementManager.UnlockAchievement(Achievement.PurchasedWinterDLC);
            Assert.Equal("NEVER EVER", push.GetYetiNotificationPlannedDate());
        }

        [Fact]
        public void LocalNotifications_SetupKeepsTheSavedDateResetMovesItAndUnknownIsNotScheduled()
        {
            Fresh();
            PlayerPrefs.SetString(EndlessRunner.LookAtTicketsNotificationKey, "5/6/2031/7/8");
            PlayerPrefs.SetString(EndlessRunner.ComeBackNotificationKey, "5/6/2031/7/8");

            AssertDate(7, 0, () => LocalNotifications.GetScheduledNotificationTime(EndlessRunner.ComeBackNotificationKey),
                () => EndlessRunner.SetupLocalNotifications());
            Assert.Equal("5/6/2031/7/8", LocalNotifications.GetScheduledNotificationTime(EndlessRunner.LookAtTicketsNotificationKey));
            Assert.Equal("Not scheduled", LocalNotifications.GetScheduledNotificationTime(EndlessRunner.BuyDlcNotificationKey));
            Assert.Equal("5/6/2031/7/8", PlayerPrefs.GetString(EndlessRunner.LookAtTicketsNotificationKey));
            Assert.Equal(LocalNotifications.GetScheduledNotificationTime(EndlessRunner.ComeBackNotificationKey),
                PlayerPrefs.GetString(EndlessRunner.ComeBackNotificationKey));
        }

        [Fact]
        public void Analytics_CrashDistanceAndBestTicketsBucketsAtTheirEdges()
        {
            Fresh();
            var analytics = new GameObject("Analytics").AddComponent<SkateUniverseAnalytics>();
            int[] distances = { 0, 1, 50, 51, 100, 101, 250, 251, 500, 501, 750, 751, 1000, 1001, 1500, 1501 };
            string[] distanceLabels = { "Unknown", "0 to 50", "0 to 50", "51 to 100", "51 to 100", "101 to 250", "101 to 250", "251 to 500",
                "251 to 500", "501 to 750", "501 to 750", "751 to 1000", "751 to 1000", "1001 to 1500", "1001 to 1500", "1500+" };
            int[] tickets = { 0, 1, 50, 51, 100, 101, 200, 201, 300, 301, 400, 401, 500, 501, 600, 601, 700, 701, 800, 801, 900, 901, 1000, 1001 };
            string[] ticketLabels = { "Unknown", "0 to 50", "0 to 50", "51 to 100", "51 to 100", "101 to 200", "101 to 200", "201 to 300",
                "201 to 300", "301 to 400", "301 to 400", "401 to 500", "401 to 500", "501 to 600", "501 to 600", "601 to 700", "601 to 700",
                "701 to 800", "701 to 800", "801 to 900", "801 to 900", "901 to 1000", "901 to 1000", "Unknown" };

            foreach (int distance in distances)
            {
                analytics.CrashDistance(distance);
            }
            foreach (int total in tickets)
            {
                analytics.BestTicketsEarned(total);
            }

            var expected = distanceLabels.Select(l => "event:Gameplay/CrashDistance/" + l)
                .Concat(ticketLabels.Select(l => "event:Gameplay/BestTicketsEarned/" + l)).ToList();
            Assert.Equal(expected, Analytics.gua.Hits);
            Assert.Equal(expected, Analytics.guaSecondary.Hits);
        }

        [Fact]
        public void RedeemedTickets_ComeFromTheJunglePoolFirstThenCandyOnTheMainThread()
        {
            Fresh();
            GameObject holder = new GameObject("EndlessRunner");
            holder.SetActive(false);
            EndlessRunner runner = holder.AddComponent<EndlessRunner>();
            Func<int, int, int, string> redeem = (jungle, candy, tickets) =>
            {
                PlayerPrefs.SetInt("JungleTicketsEarned", jungle);
                PlayerPrefs.SetInt("CandyTicketsEarned", candy);
                PlayerPrefs.DeleteKey("LastRedeemed");
                runner.UpdateRedeemedTickets(tickets);
                Assert.False(PlayerPrefs.HasKey("LastRedeemed"));
                Engine.Step(0f);
                Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("LastRedeemed")).Date);
                return PlayerPrefs.GetInt("JungleTicketsEarned") + "/" + PlayerPrefs.GetInt("CandyTicketsEarned");
            };

            Assert.Equal("10/30", redeem(50, 30, 40));
            Assert.Equal("0/40", redeem(30, 50, 40));
            Assert.Equal("0/30", redeem(40, 30, 40));
            Assert.Equal("0/0", redeem(20, 20, 40));
            Assert.Equal("0/0", redeem(10, 10, 40));
        }

        [Fact]
        public void TrackExporter_SortsObjectsByZTakesEdgesFromGroundMeshesAndWritesTrackData()
        {
            Fresh();
            GameObject track = new GameObject("MyTrack");
            track.transform.position = new Vector3(0f, 0f, 500f);
            TrackSegmentTags tags = track.AddComponent<TrackSegmentTags>();
            tags.Tags = new List<Tags> { Tags.Hard, Tags.Pillars };
            tags.EnvironmentTag = Tags.EnvironmentWinterLake;

            GameObject obstacles = Child(track, "Obstacles", 0f);
            Child(obstacles, "Pizza", 10f).transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            Child(Child(obstacles, "Pillar1x", 0f), "PillarTop", 20f);
            Child(obstacles, "LongBlock1x", 5f);
            GameObject ground = Child(track, "Ground", 0f);
            var slope = new Mesh { vertices = new[] { new Vector3(0f, -0.5f, 30f), new Vector3(0f, 0.5f, -30f) } };
            var bump = new Mesh { vertices = new[] { new Vector3(0f, 1f, 10f), new Vector3(0f, -1f, -10f) } };
            Child(ground, "GroundB", 30f).AddComponent<MeshFilter>().sharedMesh = slope;
            Child(ground, "GroundC", 80f).AddComponent<MeshFilter>().sharedMesh = bump;
            Child(ground, "GroundA", 0f).AddComponent<MeshFilter>().sharedMesh = slope;
            GameObject environment = Child(track, "Environment", 0f);
            Child(environment, "Tree", 50f);
            Child(Child(environment, "SidewallRandom", 0f), "SidewallHill01", 15f);

            var exporter = new GameObject("Exporter").AddComponent<TrackExporter>();
            exporter.TrackSegments = new[] { track };
            string directory = Path.Combine(Path.GetTempPath(), "exporter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(directory, "Assets", "Resources"));
            string home = Directory.GetCurrentDirectory();
            TrackDataRoot written;
            try
            {
                Directory.SetCurrentDirectory(directory);
                exporter.Serialize();
                using (var reader = new StreamReader(Path.Combine(directory, "Assets", "Resources", "trackData.xml")))
                {
                    written = (TrackDataRoot)new XmlSerializer(typeof(TrackDataRoot)).Deserialize(reader);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(home);
                Directory.Delete(directory, true);
            }

            Assert.Equal(500f, track.transform.position.z);
            TrackData data = Assert.Single(written.allTracks);
            Assert.Equal("MyTrack", data.Name);
            Assert.Equal(new[] { Tags.Hard, Tags.Pillars }, data.TrackTags);
            Assert.Equal(Tags.EnvironmentWinterLake, data.EnvironmentUsed);
            Assert.Equal((90f, -30f), (data.TopEdge, data.BottomEdge));
            Func<List<Game.Track.Data.ObjectData>, string[]> list = objects => objects.Select(o => o.PrefabName + "@" + o.Position.z).ToArray();
            Assert.Equal(new[] { "LongBlock1x@5", "Pizza@10", "PillarTop@20" }, list(data.Obstacles));
            Assert.Equal(new[] { "GroundA@0", "GroundB@30", "GroundC@80" }, list(data.Ground));
            Assert.Equal(new[] { "SidewallHill01@15", "Tree@50" }, list(data.Environment));

            var sorted = new List<ObjectSortingData>
            {
                new ObjectSortingData { PositionZ = 1f, Type = 2 }, new ObjectSortingData { PositionZ = 1f, Type = 0 },
                new ObjectSortingData { PositionZ = 0f, Type = 1 },
            };
            sorted.Sort();
            Assert.Equal(new[] { "0/1", "1/0", "1/2" }, sorted.Select(s => s.PositionZ + "/" + s.Type));
        }
    }
}
