/*
 * Lays out the shared item list as a grid of BagItem prefabs from PrefabsHelper, five per row and
 * 100 units per cell, with each button holding its item and a scaled icon.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class Bag : ItemContainer
	{
		#region Constants

		private const int CellSize = 100;

		private const int Columns = 5;

		#endregion

		#region Fields

		public Transform Grid;

		#endregion

		#region Public Methods and Operators

		public void Initialize(ref List<MemoItem> items)
		{
			// Keeps the caller's list itself, so Refresh shows whatever it holds at that moment.
			Items = items;
		}

		public override void Refresh()
		{
			Grid.Clear();

			for (var i = 0; i < Items.Count; i++)
			{
				var item = Items[i];
				var instance = PrefabsHelper.Instantiate("BagItem", Grid);
				var button = instance.GetComponentsInChildren<BagItemButton>(true)[0];
				var parameters = Database.Items.Get(item);
				var displaySize = GetDisplaySize(parameters);

				instance.name = item.Id;
				// Item 7 lands in column 2, row 1, at (200, -100).
				instance.transform.localPosition = new Vector2(CellSize * (i % Columns), -CellSize * (i / Columns));
				button.Item = item;
				button.Icon.mainTexture = parameters.Icon;
				button.Icon.SetDimensions(displaySize * parameters.Icon.width, displaySize * parameters.Icon.height);
			}
		}

		public static int GetDisplaySize(ItemParams itemParams)
		{
			// Integer upscale so the icon's larger side fits in a cell: a 32x40 icon gets 100/40 =
			// 2 and shows as 64x80; icons larger than 100 keep factor 1.
			return Math.Max(1, CellSize / Math.Max(itemParams.Icon.width, itemParams.Icon.height));
		}

		#endregion
	}
}
