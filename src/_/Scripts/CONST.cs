/// <summary>
/// The option re-roll: how many heroes it takes at most, and its prices.
/// </summary>
public static class CONST
{
	public const int ENCHANT_CHAR_MAX = 4;

	public static class INN
	{
		public const int ENCHANT_OPTION_RESOURCE_PRICE = 10000;
		public const int ENCHANT_OPTION_RUBY_RESOURCE_PRICE = 50;
	}
}
