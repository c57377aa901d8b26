/*
 * Shows one child page at a time and fades it in from zero alpha.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class Paging : Script
	{
		#region Constants

		private const float TweenTime = 0.3f;

		#endregion

		#region Fields

		[HideInInspector]
		public int Index;

		#endregion

		#region Public Methods and Operators

		public void ShowPage(int index, float delay = -1)
		{
			// Out-of-range indexes are clamped: with 5 pages, an index of 7 shows page 4.
			Index = Mathf.Clamp(index, 0, transform.childCount - 1);

			for (var i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(i == Index);
			}

			var page = transform.GetChild(Index).gameObject;

			foreach (var widget in page.GetComponents<UIWidget>())
			{
				widget.alpha = 0;
			}

			// A negative delay, which is the default, uses the 0.3 second tween time.
			TweenAlpha.Begin(page, delay < 0 ? TweenTime : delay, 1);
		}

		#endregion
	}
}
