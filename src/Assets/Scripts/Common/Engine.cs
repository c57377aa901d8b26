namespace Assets.Scripts.Common
{
	public static class Engine
	{
		/// <summary>
		/// Localized name of a count, pattern holds {0} for the plural form (One or Many)
		/// </summary>
		public static string GetLocalizedCurrencyName(int count, string pattern)
		{
			return Localization.Get(string.Format(pattern, count == 1 ? "One" : "Many"));
		}
	}
}
