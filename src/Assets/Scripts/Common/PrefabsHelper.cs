/*
 * Creates prefab instances from Resources under Prefabs/, reusing inactive instances pooled by
 * CacheInstances while any remain for that name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class PrefabsHelper
	{
		#region Static Fields

		private static readonly Dictionary<string, List<GameObject>> Cache = new Dictionary<string, List<GameObject>>();

		#endregion

		#region Public Methods and Operators

		public static GameObject Instantiate(string name, Transform parent)
		{
			GameObject instance;
			List<GameObject> cache;

			if (Cache.TryGetValue(name, out cache) && cache.Count > 0)
			{
				// Takes the last pooled instance and reparents it without keeping its world
				// position, as Object.Instantiate with a parent also does.
				instance = cache.Last();
				cache.RemoveAt(cache.Count - 1);
				instance.transform.SetParent(parent, false);
				instance.SetActive(true);
			}
			else
			{
				instance = Object.Instantiate(Load(name), parent);
			}

			// The name becomes the last path segment, so "UI/BagItem" is named "BagItem".
			instance.name = name.Split('/').Last();

			return instance;
		}

		public static void CacheInstances(string name, Transform parent, int count)
		{
			if (!Cache.ContainsKey(name))
			{
				Cache.Add(name, new List<GameObject>());
			}

			for (var i = 0; i < count; i++)
			{
				var instance = Object.Instantiate(Load(name), parent);

				instance.SetActive(false);
				Cache[name].Add(instance);
			}
		}

		public static void ClearCache()
		{
			// Pooled instances already destroyed elsewhere fail Unity's null check and are
			// skipped.
			foreach (var instance in Cache.Values.SelectMany(i => i).Where(i => i != null))
			{
				Object.Destroy(instance);
			}

			Cache.Clear();
		}

		#endregion

		#region Methods

		private static GameObject Load(string name)
		{
			return Resources.Load<GameObject>("Prefabs/" + name);
		}

		#endregion
	}
}
