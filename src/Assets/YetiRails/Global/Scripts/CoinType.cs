namespace Global
{
	public enum CoinType
	{
		Goldfish,
		Pizza
	}
}
