using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	/// <summary>
	/// An item in a bag or an equipment slot: selects it in the open shop or inventory
	/// </summary>
	public class BagItemButton : GameButton
	{
		#region Fields

		public MemoItem Item;

		public UITexture Icon;

		public UILabel Count;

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
