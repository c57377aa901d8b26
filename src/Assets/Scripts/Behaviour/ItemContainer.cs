/*
 * Abstract base for scripts that keep a list of memo items, which only subclasses can replace, and
 * that redraw it through Refresh.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	public abstract class ItemContainer : Script
	{
		#region Public Properties

		public List<MemoItem> Items { get; protected set; }

		#endregion

		#region Public Methods and Operators

		public abstract void Refresh();

		#endregion
	}
}
