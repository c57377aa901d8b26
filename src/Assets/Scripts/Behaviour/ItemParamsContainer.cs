/*
 * Fills an item's parameters from its scene object when values are validated, including in edit
 * mode. The object's name becomes the id, name and path are marked Auto, the icon is loaded from a
 * Resources path built by ResolvePath from the type and tags, and a ShopButton is linked when
 * ShopName is given.
 */
using System;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	[Serializable]
	[ExecuteInEditMode]
	public class ItemParamsContainer : Script
	{
		#region Fields

		public ItemParams ItemParams;

		public string ShopName;

		public ShopButton ShopLink;

		#endregion

		#region Public Methods and Operators

		public void OnValidate()
		{
			// None, Potion and Ring items return early, so their id, name, path and icon keep
			// whatever was set by hand.
			if (ItemParams.Type == ItemType.None || ItemParams.Type == ItemType.Potion || ItemParams.Type == ItemType.Ring)
			{
				return;
			}

			ItemParams.Id = name;
			ItemParams.Name = "Auto";
			ItemParams.Path = "Auto";

			var path = ResolvePath();
			if (path != null)
			{
				ItemParams.Icon = Resources.Load<Texture>("ItemIcons/" + path);
			}

			// Throws with the object name when no texture exists at ItemIcons/ plus the resolved
			// path, so a missing icon is reported instead of passing silently.
			if (ItemParams.Icon == null)
			{
				throw new Exception("Icon not found: " + name);
			}

			if (!ShopName.IsNull())
			{
				// Single throws unless exactly one ShopButton under the main camera, inactive ones
				// included, has this shop id.
				ShopLink = Camera.main.GetComponentsInChildren<ShopButton>(true).Single(i => i.ShopParams.Id == ShopName);
			}
		}

		/// <summary>
		/// Each if-chain takes only the first matching tag in its listed order, so Heavy wins over
		/// Light. For example, type T tagged Weapon2H and Axe with id X resolves to T/2H/Axe/X, and
		/// an item with none of these tags gives T/X.
		/// </summary>
		public string ResolvePath()
		{
			var subpath = string.Empty;

			if (ItemParams.Tags.Contains(ItemTag.Heavy))
			{
				subpath += "/Heavy";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Light))
			{
				subpath += "/Light";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Robe))
			{
				subpath += "/Robe";
			}

			if (ItemParams.Tags.Contains(ItemTag.Weapon1H))
			{
				subpath += "/1H";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Weapon2H))
			{
				subpath += "/2H";
			}

			if (ItemParams.Tags.Contains(ItemTag.Sword))
			{
				subpath += "/Sword";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Axe))
			{
				subpath += "/Axe";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Hammer))
			{
				subpath += "/Hammer";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Dagger))
			{
				subpath += "/Dagger";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Bow))
			{
				subpath += "/Bow";
			}
			else if (ItemParams.Tags.Contains(ItemTag.Wand))
			{
				subpath += "/Wand";
			}

			return string.Format("{0}{1}/{2}", ItemParams.Type, subpath, ItemParams.Id);
		}

		#endregion
	}
}
