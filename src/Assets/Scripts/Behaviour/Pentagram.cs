/*
 * Runs the gesture grid used to cast skills. Initialize lays out 7 nodes, or 13 when magic, and
 * Update turns a mouse press, drag and release into an ordered list of node indices. On release
 * the list goes to the battle hero's UseSkill, and the stroke flashes green or red before fading
 * out. All grid state lives in static lists, so only one grid exists at a time. Cleanup empties
 * those lists and the child objects and is needed before Initialize runs again, because CreateGrid
 * appends to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public class Pentagram : SingleScript<Pentagram>
	{
		#region Constants

		/// <summary>
		/// A pointer closer than this to a node centre, in grid units, counts as over that node.
		/// </summary>
		private const float ButtonRadius = 60f;

		private const float TweenTime = 0.15f;

		/// <summary>
		/// Node centres indexed by node number. Cells and Circles are filled in the same order, so
		/// one index picks the matching entry in all three.
		/// </summary>
		private static readonly List<Vector2> Digits = new List<Vector2>();

		/// <summary>
		/// Nodes touched in the current stroke, in order. This field hides UnityEngine.Input, which
		/// is why mouse reads spell the full name.
		/// </summary>
		private static readonly List<int> Input = new List<int>();

		/// <summary>
		/// One line sprite per segment. While dragging, the last one is loose and follows the
		/// pointer.
		/// </summary>
		private static readonly List<UIBasicSprite> Polyline = new List<UIBasicSprite>();

		private static readonly List<UIBasicSprite> Cells = new List<UIBasicSprite>();

		private static readonly List<UIBasicSprite> Circles = new List<UIBasicSprite>();

		#endregion

		#region Fields

		private Color _color;

		#endregion

		#region Public Methods and Operators

		public void Initialize(bool magic)
		{
			_color = magic ? Colors.Blue : Colors.Yellow;
			CreateGrid(magic);
		}

		public void Cleanup()
		{
			transform.Clear();

			Digits.Clear();
			Input.Clear();
			Polyline.Clear();
			Cells.Clear();
			Circles.Clear();
		}

		public void Update()
		{
			// A press starts a stroke, dragging only continues a stroke that already has a node,
			// and a release submits it.
			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				StartCast();
			}
			else if (UnityEngine.Input.GetMouseButton(0) && Input.Count > 0)
			{
				ContinueCast();
			}
			else if (UnityEngine.Input.GetMouseButtonUp(0))
			{
				CompleteCast();
			}
		}

		public bool InUse()
		{
			return GetIndex() != -1;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts the mouse to world space, scales it by 500 into grid units and subtracts the
		/// grid's local position. It returns the first node within ButtonRadius, or -1 when none is
		/// close enough.
		/// </summary>
		private int GetIndex()
		{
			var point = 500f * Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition) - transform.localPosition;

			for (var i = 0; i < Digits.Count; i++)
			{
				if (Vector2.Distance(Digits[i], point) < ButtonRadius)
				{
					return i;
				}
			}

			return -1;
		}

		private void CreateGrid(bool magic)
		{
			var point = Vector2.zero;
			CreateDigit(point, 0);

			// Inner ring of six nodes at radius 180, 60° apart, with y negated so numbering runs
			// clockwise on screen: node 1 is at (180, 0) and node 2 at (90, -155.9).
			var radius = 180.0f;
			for (var i = 0; i < 6; i++)
			{
				point = new Vector2(Mathf.Cos(i * Mathf.PI / 3) * radius, -Mathf.Sin(i * Mathf.PI / 3) * radius);
				CreateDigit(point, i + 1);
			}

			if (!magic)
			{
				return;
			}

			// The magic outer ring uses radius 360·cos 30° ≈ 311.8, offset by 30°. This places
			// nodes 7–12 at the tips of equilateral triangles built outward on each inner hexagon
			// edge.
			radius = 360f * Mathf.Cos(Mathf.PI / 6);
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
			// Each node gets a dim cell and a fully transparent circle that lights up when the
			// node is touched.
			DrawCell(Convert.ToString(index), position, Colors.WhiteInactive);
			DrawCircle(Convert.ToString(index), position, Colors.Transparent);
		}

		private void StartCast()
		{
			var index = GetIndex();
			// A press that misses every node is ignored. Otherwise all cells are set to White
			// before the first node is added.
			if (index >= 0)
			{
				foreach (var item in Cells)
				{
					item.color = Colors.White;
				}

				KeyPressed(index);
			}
		}

		private void ContinueCast()
		{
			var index = GetIndex();
			var point = 500f * Camera.main.ScreenToWorldPoint(UnityEngine.Input.mousePosition) - transform.localPosition;

			// A node can join a stroke only once.
			if (index >= 0 && !Input.Contains(index))
			{
				KeyPressed(index);
			}

			if (Input.Count > 0)
			{
				// Equal counts mean no node was just added, so only the loose line follows the
				// pointer. Otherwise the loose line is pinned to the new node and a fresh loose
				// line starts from it.
				if (Polyline.Count == Input.Count)
				{
					UpdatePolyline(point);
				}
				else
				{
					RedrawPolyline(point, _color);
				}
			}
		}

		private void KeyPressed(int index)
		{
			Input.Add(index);

			// A tween duration of 0 shows the touched node's circle at full alpha at once.
			Cells[index].color = Circles[index].color = _color;
			TweenAlpha.Begin(Circles[index].gameObject, 0f, 1f);
		}

		private void CompleteCast()
		{
			if (Input.Count <= 0)
			{
				return;
			}

			// UseSkill receives the shared Input list, which is cleared a few lines below, and
			// returns whether the stroke matched.
			var match = Interface.UI.Battle.Hero.UseSkill(Input);

			var color = match
				? Colors.Green
				: Colors.Red;

			foreach (var i in Input)
			{
				TweenColor.Begin(Circles[i].gameObject, TweenTime, color);
				TweenColor.Begin(Cells[i].gameObject, TweenTime, color);
			}

			// Drops the loose line that followed the pointer, so only segments between nodes get
			// the result colour.
			if (Polyline.Count > 0)
			{
				Destroy(Polyline.Last().gameObject);
				Polyline.RemoveAt(Polyline.Count - 1);
			}
			RedrawPolyline(color);

			Input.Clear();
			// Update stops while the result colours show. After TweenTime the pattern fades and
			// the grid accepts input again.
			enabled = false;

			TaskScheduler.CreateTask(
				() =>
					{
						ClearPattern();
						enabled = true;
					}, Id, TweenTime);
		}

		private static void ClearPattern()
		{
			DestroyPolyline();

			foreach (var item in Circles)
			{
				TweenAlpha.Begin(item.gameObject, TweenTime, 0f);
			}

			foreach (var item in Cells)
			{
				TweenColor.Begin(item.gameObject, TweenTime, Colors.WhiteInactive);
			}
		}

		private static void DestroyPolyline()
		{
			foreach (var item in Polyline)
			{
				Destroy(item.gameObject);
			}

			Polyline.Clear();
		}

		/// <summary>
		/// Centres the last line between the last touched node and end, turns it toward end and
		/// sets its width to the gap. For example, from (0,0) to (180,0) it sits at (90,0) with
		/// width 180.
		/// </summary>
		private static void UpdatePolyline(Vector2 end)
		{
			var line = Polyline.Last();
			var start = Digits[Input[Input.Count - 1]];
			line.transform.localPosition = (start + end) / 2;
			line.transform.localRotation = Quaternion.Euler(0, 0, 90 + RotationHelper.Angle(end - start));
			line.GetComponent<UIBasicSprite>().width = (int)Vector2.Distance(start, end);
		}

		/// <summary>
		/// Pins the current last line between the last two touched nodes, which requires at least
		/// two entries in Input when a line exists. It then adds a new line from the last node
		/// toward end.
		/// </summary>
		private void RedrawPolyline(Vector2 end, Color color)
		{
			if (Polyline.Count > 0)
			{
				UpdatePolyline(Digits[Input[Input.Count - 2]]);
			}

			var line = PrefabsHelper.Instantiate("Pentagram/Line", transform).GetComponent<UIBasicSprite>();
			line.color = color;
			// Depth 9999 draws the grid's sprites over widgets with lower depth.
			line.depth = 9999;
			Polyline.Add(line);

			UpdatePolyline(end);
		}

		private static void RedrawPolyline(Color color)
		{
			foreach (var item in Polyline)
			{
				TweenColor.Begin(item.gameObject, TweenTime, color);
			}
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
			Circles.Add(sprite);
		}

		#endregion

		private static class Colors
		{
			#region Static Fields

			public static readonly Color Yellow = ColorHelper.GetColor(255, 160, 0, 200);

			public static readonly Color Blue = ColorHelper.GetColor(0, 160, 255, 200);

			public static readonly Color Green = ColorHelper.GetColor(0, 255, 0, 200);

			public static readonly Color Red = ColorHelper.GetColor(255, 50, 0, 200);

			public static readonly Color White = ColorHelper.GetColor(255, 255, 255, 100);

			public static readonly Color WhiteInactive = ColorHelper.GetColor(255, 255, 255, 100);

			public static readonly Color Transparent = ColorHelper.GetColor(255, 255, 255, 0);

			#endregion
		}
	}
}
