/*
 * Holds a static score table that is rebuilt on every read from five fixed characters plus the
 * player's saved high score. The table is a SortedList keyed by score, so entries run from lowest
 * to highest score, and a missing high score counts as 0.
 */
namespace Game
{
    using System.Collections.Generic;
    using UnityEngine;
    using Global;

    public class Leaderboard
    {
        public Leaderboard()
        {
        }

        static SortedList<int, LeaderboardPlayerData> leaderboardData = new SortedList<int, LeaderboardPlayerData>();

        public static SortedList<int, LeaderboardPlayerData> GetLeaderboardData()
        {
            RefreshLeaderboard();
            return Leaderboard.leaderboardData;
        }

        public static void AddCharacterToLeaderboard(string name, string sprite, int score)
        {
            // SortedList.Add throws ArgumentException on a duplicate key, so two entries with the
            // same score cannot coexist. For example, a player high score of exactly 4700 makes
            // this call throw during a refresh.
            Leaderboard.leaderboardData.Add(score, new LeaderboardPlayerData(name, sprite, score));
        }

        public static void RefreshLeaderboard()
        {
            // A new list is built each time, so entries added from elsewhere are dropped on the
            // next read.
            Leaderboard.leaderboardData = new SortedList<int, LeaderboardPlayerData>();
            Leaderboard.AddCharacterToLeaderboard("Hard Hat Hank", "hankIcon", 9056);
            Leaderboard.AddCharacterToLeaderboard("Mr Munch", "munchIcon", 7654);
            Leaderboard.AddCharacterToLeaderboard("Zoe", "zoeIcon", 4700);
            Leaderboard.AddCharacterToLeaderboard("Helen Henny", "hellenIcon", 2325);
            Leaderboard.AddCharacterToLeaderboard("Steve Waters", "steveIcon", 1251);
            Leaderboard.AddCharacterToLeaderboard(Config.PlayerLeaderboardName, "chuckIcon", PlayerPrefs.GetInt(PlayerPrefsVariable.HighScore.ToString(), 0));
        }
    }

    public class LeaderboardPlayerData
    {
        public int Score;
        public string Name = "default";
        public string IconName = string.Empty;

        public LeaderboardPlayerData(string name, string icon, int score)
        {
            Name = name;
            IconName = icon;
            Score = score;
        }
    }
}
