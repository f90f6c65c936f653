namespace Global
{
	public enum GameState
	{
		Loading,
		Intro,
		GearSelect,
		LevelSelect,
		Game,
		PlayerCrashed,

		TitleStagingArea = Intro,
		GearStagingArea = GearSelect,
		LevelSelectStagingArea = LevelSelect,
		PlayingGame = Game,
		GameLost = PlayerCrashed
	}
}
