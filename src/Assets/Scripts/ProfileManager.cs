/*
 * Keeps the list of profile ids in PlayerPrefs as one comma-separated string. A new id is one
 * above the current maximum: stored "1,4" gives 5, and an empty list gives 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
	public static class ProfileManager
	{
		#region Constants

		private const string Key = "Profiles";

		#endregion

		#region Public Methods and Operators

		public static List<int> GetProfileIds()
		{
			var ids = PlayerPrefs.GetString(Key, string.Empty);

			// A piece that is not an integer makes int.Parse throw.
			return ids.Length == 0 ? new List<int>() : ids.Split(',').Select(int.Parse).ToList();
		}

		public static int GetNewProfileId()
		{
			var ids = GetProfileIds();

			return ids.Count == 0 ? 1 : ids.Max() + 1;
		}

		public static void AddProfileId(int id)
		{
			var ids = GetProfileIds();

			ids.Add(id);
			PlayerPrefs.SetString(Key, string.Join(",", ids));
			PlayerPrefs.Save();
		}

		#endregion
	}
}
