namespace Global
{
	public enum PlayerPrefsVariable
	{
		ActiveHelmet,
		ActiveSkateboard,
		HighScore,
		JungleTicketsEarned,
		CandyTicketsEarned,
		TotalCrashes,
		TotalJumps,
		TotalSuperJumps,
		TotalRampsJumped,
		TotalObstaclesDuckedUnder,
		TotalPointsEarned,
		TotalBugsCollected,
		TotalPizzaCollected,
		TotalGoldfishCollected
	}
}
