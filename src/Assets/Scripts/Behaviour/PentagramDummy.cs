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

		public void Initialize(List<int> pentagram, bool magic)
		{
			CreateGrid(magic);

			var color = magic ? Colors.Blue : Colors.Yellow;
			foreach (var i in pentagram)
			{
				KeyPressed(i, color);

				RedrawPolyline(Digits[i], color);
			}

			DrawCircle(Convert.ToString(pentagram[0]), Digits[pentagram[0]], color);
		}

		public void Cleanup()
		{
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

			var big = 120.0f;
			for (var i = 0; i < 6; i++)
			{
				point = new Vector2(Mathf.Cos(i * Mathf.PI / 3) * big, -Mathf.Sin(i * Mathf.PI / 3) * big);
				CreateDigit(point, i + 1);
			}

			if (!magic)
			{
				return;
			}

			big = 240f * Mathf.Cos(Mathf.PI / 6);
			for (var i = 0; i < 6; i++)
			{
				point = new Vector2(
					Mathf.Cos(i * Mathf.PI / 3 + Mathf.PI / 6) * big, -Mathf.Sin(i * Mathf.PI / 3 + Mathf.PI / 6) * big);
				CreateDigit(point, i + 7);
			}
		}

		private void CreateDigit(Vector2 position, int index)
		{
			Digits.Add(position);
			DrawCell(Convert.ToString(index), position, Colors.White);
		}

		private void KeyPressed(int i, Color color)
		{
			Input.Add(i);
			Cells[i].color = color;
		}

		private static void UpdatePolyline(Vector2 mouse)
		{
			var line = Polyline.Last();
			var start = Digits[Input[Input.Count - 1]];
			line.transform.localPosition = (start + mouse) / 2;
			line.transform.localRotation = Quaternion.Euler(0, 0, 90 + RotationHelper.Angle(mouse - start));
			line.GetComponent<UIBasicSprite>().width = (int)Vector2.Distance(start, mouse);
		}

		private void RedrawPolyline(Vector2 mouse, Color color)
		{
			if (Polyline.Count > 0)
			{
				UpdatePolyline(Digits[Input[Input.Count - 2]]);
			}

			var line = PrefabsHelper.Instantiate("Pentagram/Line", transform).GetComponent<UIBasicSprite>();
			line.color = color;
			line.depth = 9999;
			Polyline.Add(line);

			UpdatePolyline(mouse);
		}

		private void DrawCell(string id, Vector2 position, Color color)
		{
			var obj = PrefabsHelper.Instantiate("Pentagram/Cell", transform);
			obj.name += id;
			obj.transform.localPosition = position;

			var sprite = obj.GetComponent<UIBasicSprite>();
			sprite.color = color;
			sprite.depth = 9999;
			Cells.Add(sprite);
		}

		private void DrawCircle(string id, Vector2 position, Color color)
		{
			var obj = PrefabsHelper.Instantiate("Pentagram/Circle", transform);
			obj.name += id;
			obj.transform.localPosition = position;

			var sprite = obj.GetComponent<UIBasicSprite>();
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
