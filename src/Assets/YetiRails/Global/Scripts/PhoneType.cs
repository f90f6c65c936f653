namespace Global
{
	public enum PhoneType
	{
		Android,
		Apple
	}
}
