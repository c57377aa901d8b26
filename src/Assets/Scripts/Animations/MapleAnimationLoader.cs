/*
 * Builds a map from action name to frame list for each path and caches it. Delays come from the
 * Frames JSON resource, and textures come from Resources named by path, action, a dot and the
 * frame index.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.Animations
{
	public static class MapleAnimationLoader
	{
		#region Static Fields

		private static readonly Dictionary<string, Dictionary<string, List<MapleTexture>>> Cache = new Dictionary<string, Dictionary<string, List<MapleTexture>>>();

		private static JSONNode _frames;

		#endregion

		#region Public Methods and Operators

		public static Dictionary<string, List<MapleTexture>> Load(string path)
		{
			if (Cache.ContainsKey(path))
			{
				return Cache[path];
			}

			if (_frames == null)
			{
				// The JSON is parsed once and kept even after ClearCache empties the per-path
				// cache.
				_frames = JSON.Parse(Resources.Load<TextAsset>("Frames").text);
			}

			var actions = new Dictionary<string, List<MapleTexture>>();
			var json = _frames[path];

			if (json != null)
			{
				foreach (var action in json.AsObject.Keys)
				{
					var textures = new List<MapleTexture>();

					for (var i = 0; i < json[action].Count; i++)
					{
						// Delays are stored in the JSON as milliseconds, so 150 becomes 0.15
						// seconds.
						textures.Add(new MapleTexture
						{
							Index = i,
							Texture = Resources.Load<Texture2D>(string.Format("{0}{1}.{2}", path, action, i)),
							Delay = json[action][i].AsInt / 1000f
						});
					}

					actions.Add(action, textures);
				}
			}

			// A path missing from the JSON caches an empty map, so later GetFrames calls for that
			// path throw.
			Cache.Add(path, actions);

			return actions;
		}

		public static void ClearCache()
		{
			Cache.Clear();
		}

		#endregion
	}
}
