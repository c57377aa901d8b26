/*
 * Map button that opens its shop when pressed. The shop with id UberShop is first restocked with
 * one entry for every ItemParamsContainer found in the scene.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using static Assets.Scripts.Interface.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	[ExecuteInEditMode]
	public class ShopButton : SelectButton
	{
		#region Fields

		public ShopParams ShopParams;

		#endregion

		#region Methods

		protected override void Action()
		{
			if (ShopParams.Id == "UberShop")
			{
				ShopParams.Items.Clear();
				foreach (var item in FindObjectsOfType<ItemParamsContainer>())
				{
					// Stock is keyed by object name: the object named Gold gets 9999, and every
					// other object gets 1.
					ShopParams.Items.Add(new MemoItem(item.name, item.name == "Gold" ? 9999 : 1));
				}
			}

			Map.SelectShop(ShopParams);
		}

		#endregion
	}
}
