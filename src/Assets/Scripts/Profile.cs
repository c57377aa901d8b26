/*
 * Holds one save slot's hero state and stores it in PlayerPrefs as a JSON string under
 * "Profile.<id>". Load sets the static Instance, either parsed from the saved string or as a fresh
 * profile with field defaults, and then assigns the id. Save writes the fields back under that id.
 * ToJson and FromJson share the same key names, and Id is never written; it comes only from the
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts
{
	public class Profile
	{
		#region Constants

		private const string Key = "Profile.{0}";

		#endregion

		#region Static Fields

		public static Profile Instance;

		#endregion

		#region Fields

		public int Id;

		public ProtectedValue HeroId = 0;

		public ProtectedValue Profession = 0;

		public ProtectedValue Level = 1;

		public ProtectedValue Exp = 0;

		public ProtectedValue SkillPoints = 0;

		public ProtectedValue LastZone = 0;

		public ProtectedValue LastLocation = "Village.1";

		public ProtectedValue AdsTime = DateTime.MinValue;

		public HeroCharacteristics Characteristics = new HeroCharacteristics();

		public List<MemoItem> Equipped = new List<MemoItem>();

		/// <summary>
		/// A fresh profile starts with one item: 100 Gold.
		/// </summary>
		public List<MemoItem> Items = new List<MemoItem> { new MemoItem("Gold", 100L) };

		public List<MemoSkill> Skills = new List<MemoSkill>();

		public List<ProtectedValue> ClearedLocations = new List<ProtectedValue>();

		public List<string> Tags = new List<string>();

		#endregion

		#region Public Methods and Operators

		public static void Load(int id)
		{
			var key = string.Format(Key, id);

			Instance = PlayerPrefs.HasKey(key) ? FromJson(JSON.Parse(PlayerPrefs.GetString(key))) : new Profile();
			// The id is set after construction because FromJson never reads it.
			Instance.Id = id;
		}

		public void Save()
		{
			// With Id 3, the key becomes "Profile.3". PlayerPrefs.Save writes the changed prefs to
			// disk at once instead of waiting for the application to quit.
			PlayerPrefs.SetString(string.Format(Key, Id), ToJson().ToString());
			PlayerPrefs.Save();
		}

		public ProfessionId GetProfession()
		{
			// Casts the stored integer straight to the enum with no range check, so unlisted
			// numbers pass through unchanged.
			return (ProfessionId) Profession.Int;
		}

		public HeroId GetHeroId()
		{
			return (HeroId) HeroId.Int;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The order of the Add calls fixes the key order in the output object; the keys must match
		/// those FromJson reads.
		/// </summary>
		private JSONNode ToJson()
		{
			var json = new JSONClass();

			json.Add("HeroId", HeroId.ToJson());
			json.Add("Profession", Profession.ToJson());
			json.Add("Level", Level.ToJson());
			json.Add("Exp", Exp.ToJson());
			json.Add("SkillPoints", SkillPoints.ToJson());
			json.Add("LastZone", LastZone.ToJson());
			json.Add("LastLocation", LastLocation.ToJson());
			json.Add("AdsTime", AdsTime.ToJson());
			json.Add("Characteristics", Characteristics.ToJson());
			json.Add("Equipped", ToJson(Equipped.Select(i => i.ToJson())));
			json.Add("Items", ToJson(Items.Select(i => i.ToJson())));
			json.Add("Skills", ToJson(Skills.Select(i => i.ToJson())));
			json.Add("ClearedLocations", ToJson(ClearedLocations.Select(i => i.ToJson())));
			json.Add("Tags", ToJson(Tags.Select(i => (JSONNode) i)));

			return json;
		}

		/// <summary>
		/// Wraps nodes that are already converted in a JSON array, in enumeration order; an empty
		/// sequence gives an empty array.
		/// </summary>
		private static JSONNode ToJson(IEnumerable<JSONNode> nodes)
		{
			var array = new JSONArray();

			foreach (var node in nodes)
			{
				array.Add(node);
			}

			return array;
		}

		/// <summary>
		/// Each list is rebuilt from its array's children in saved order and replaces the field
		/// default, so a saved profile with an empty Items array has no gold.
		/// </summary>
		private static Profile FromJson(JSONNode json)
		{
			return new Profile
			{
				HeroId = ProtectedValue.FromJson(json["HeroId"]),
				Profession = ProtectedValue.FromJson(json["Profession"]),
				Level = ProtectedValue.FromJson(json["Level"]),
				Exp = ProtectedValue.FromJson(json["Exp"]),
				SkillPoints = ProtectedValue.FromJson(json["SkillPoints"]),
				LastZone = ProtectedValue.FromJson(json["LastZone"]),
				LastLocation = ProtectedValue.FromJson(json["LastLocation"]),
				AdsTime = ProtectedValue.FromJson(json["AdsTime"]),
				Characteristics = HeroCharacteristics.FromJson(json["Characteristics"]),
				Equipped = json["Equipped"].Childs.Select(MemoItem.FromJson).ToList(),
				Items = json["Items"].Childs.Select(MemoItem.FromJson).ToList(),
				Skills = json["Skills"].Childs.Select(MemoSkill.FromJson).ToList(),
				ClearedLocations = json["ClearedLocations"].Childs.Select(ProtectedValue.FromJson).ToList(),
				Tags = json["Tags"].Childs.Select(i => i.Value).ToList()
			};
		}

		#endregion
	}
}
