/*
 * Picks the One or Many form of a localization key from the count, where zero counts as Many.
 */
namespace Assets.Scripts.Common
{
	public static class Engine
	{
		public static string GetLocalizedCurrencyName(int count, string pattern)
		{
			return Localization.Get(string.Format(pattern, count == 1 ? "One" : "Many"));
		}
	}
}
