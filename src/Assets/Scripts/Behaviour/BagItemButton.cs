/*
 * On release, passes its item to the shop when the shop is open, otherwise to the inventory if
 * that is open, and does nothing when neither is open.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	public class BagItemButton : GameButton
	{
		#region Fields

		public MemoItem Item;

		public UITexture Icon;

		#endregion

		#region Methods

		protected override void Action()
		{
			if (Interface.UI.Shop.Opened)
			{
				Interface.UI.Shop.SelectItem(Item);
			}
			else if (Interface.UI.Inventory.Opened)
			{
				Interface.UI.Inventory.SelectItem(Item);
			}
		}

		#endregion
	}
}
