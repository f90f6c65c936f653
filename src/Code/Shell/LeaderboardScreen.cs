/*
 * Fills the leaderboard rows when the screen wakes, colouring the player's own name differently
 * from the other entries.
 */
using Game;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Shell 
{
	public class LeaderboardScreen : MonoBehaviour
	{
		public UILabel[] names;
		public UILabel[] scores;
		public UISprite[] icons;

		public Color nameNPC;
        public Color namePlayer;

		void Awake()
		{
            var leaderboardData = Leaderboard.GetLeaderboardData();
            // Rows fill from the last slot upward. With 5 entries, the data lands in slots 4 down
            // to 0, so each array needs at least that many slots.
            int index = leaderboardData.Count - 1;
            foreach (var leaderboardPlayerData in leaderboardData)
			{
				names[index].text = leaderboardPlayerData.Value.Name;
				// Prints the score with group separators and no decimals.
				scores[index].text = string.Format("{0:n0}", leaderboardPlayerData.Value.Score);
				icons[index].spriteName = leaderboardPlayerData.Value.IconName;
                names[index].color = nameNPC;
                if (leaderboardPlayerData.Value.Name == Config.PlayerLeaderboardName)
                {
                    names[index].color = namePlayer;
                }
				index--;
			}
		}
	}
}
