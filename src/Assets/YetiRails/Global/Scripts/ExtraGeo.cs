namespace Global
{
	public enum ExtraGeo
	{
		None,
		MonsterHawk,
		UnicornHorn,
		Beanie,
		Goggles,
		SnowmanNose,
		MooseEars,
		FishBoard,
		SledBoard
	}
}
