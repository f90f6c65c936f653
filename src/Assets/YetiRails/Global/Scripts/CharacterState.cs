namespace Global
{
	public enum CharacterState
	{
		Standing,
		Skating
	}
}
