/*
 * Draws a fixed, non-interactive picture of a given node pattern on a smaller grid, with inner
 * radius 120 instead of 180. Initialize colours each listed node in order, joins them with lines
 * and marks the first node with a circle. Like the interactive grid, it keeps its state in static
 * lists; Cleanup clears them and the children and does nothing when no grid was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class PentagramDummy : SingleScript<PentagramDummy>
	{
		#region Constants

		private const float ButtonRadius = 40f;

		private static readonly List<Vector2> Digits = new List<Vector2>();

		private static readonly List<int> Input = new List<int>();

		private static readonly List<UIBasicSprite> Polyline = new List<UIBasicSprite>();

		private static readonly List<UIBasicSprite> Cells = new List<UIBasicSprite>();

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// pentagram must hold at least one index, and each index must be below the node count (7,
		/// or 13 when magic), because pentagram[0] is read for the start circle.
		/// </summary>
		public void Initialize(List<int> pentagram, bool magic)
		{
			CreateGrid(magic);

			var color = magic ? Colors.Blue : Colors.Yellow;
			foreach (var i in pentagram)
			{
				// For [0, 1, 2]: node 0 adds a zero-width line at itself, node 1 pins it from 1 to
				// 0 and adds a zero-width line at 1, and node 2 pins that one from 2 to 1. The
				// final line stays zero width.
				KeyPressed(i, color);

				RedrawPolyline(Digits[i], color);
			}

			DrawCircle(Convert.ToString(pentagram[0]), Digits[pentagram[0]], color);
		}

		public void Cleanup()
		{
			// An empty grid returns early, so a second call leaves the children alone.
			if (Digits.Count == 0)
			{
				return;
			}

			transform.Clear();

			Digits.Clear();
			Input.Clear();
			Polyline.Clear();
			Cells.Clear();
		}

		#endregion

		#region Methods

		private void CreateGrid(bool magic)
		{
			var point = Vector2.zero;
			CreateDigit(point, 0);

			var radius = 120.0f;
			for (var i = 0; i < 6; i++)
			{
				point = new Vector2(Mathf.Cos(i * Mathf.PI / 3) * radius, -Mathf.Sin(i * Mathf.PI / 3) * radius);
				CreateDigit(point, i + 1);
			}

			if (!magic)
			{
				return;
			}

			// The outer radius is 240·cos 30° ≈ 207.8, giving the same layout as the interactive
			// grid at two thirds scale.
			radius = 240f * Mathf.Cos(Mathf.PI / 6);
			for (var i = 0; i < 6; i++)
			{
				point = new Vector2(
					Mathf.Cos(i * Mathf.PI / 3 + Mathf.PI / 6) * radius, -Mathf.Sin(i * Mathf.PI / 3 + Mathf.PI / 6) * radius);
				CreateDigit(point, i + 7);
			}
		}

		private void CreateDigit(Vector2 position, int index)
		{
			Digits.Add(position);
			DrawCell(Convert.ToString(index), position, Colors.White);
		}

		private void KeyPressed(int index, Color color)
		{
			// Cells can be indexed by node number because CreateDigit adds them in index order.
			Input.Add(index);
			Cells[index].color = color;
		}

		private static void UpdatePolyline(Vector2 end)
		{
			var line = Polyline.Last();
			var start = Digits[Input[Input.Count - 1]];
			line.transform.localPosition = (start + end) / 2;
			line.transform.localRotation = Quaternion.Euler(0, 0, 90 + RotationHelper.Angle(end - start));
			line.GetComponent<UIBasicSprite>().width = (int)Vector2.Distance(start, end);
		}

		private void RedrawPolyline(Vector2 end, Color color)
		{
			if (Polyline.Count > 0)
			{
				UpdatePolyline(Digits[Input[Input.Count - 2]]);
			}

			var line = PrefabsHelper.Instantiate("Pentagram/Line", transform).GetComponent<UIBasicSprite>();
			line.color = color;
			line.depth = 9999;
			Polyline.Add(line);

			UpdatePolyline(end);
		}

		private void DrawCell(string id, Vector2 position, Color color)
		{
			var cell = PrefabsHelper.Instantiate("Pentagram/Cell", transform);
			cell.name += id;
			cell.transform.localPosition = position;

			var sprite = cell.GetComponent<UIBasicSprite>();
			sprite.color = color;
			sprite.depth = 9999;
			Cells.Add(sprite);
		}

		private void DrawCircle(string id, Vector2 position, Color color)
		{
			var circle = PrefabsHelper.Instantiate("Pentagram/Circle", transform);
			circle.name += id;
			circle.transform.localPosition = position;

			var sprite = circle.GetComponent<UIBasicSprite>();
			sprite.color = color;
			sprite.depth = 9999;
		}

		#endregion

		private static class Colors
		{
			#region Static Fields

			public static readonly Color Blue = ColorHelper.GetColor(0, 160, 255, 200);

			public static readonly Color Yellow = ColorHelper.GetColor(255, 180, 0, 200);

			public static readonly Color White = ColorHelper.GetColor(255, 255, 255, 100);

			#endregion
		}
	}
}
