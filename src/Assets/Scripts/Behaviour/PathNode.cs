/*
 * Draws a straight map path sprite between this node and the From node. Initialize instantiates a
 * MapPath prefab under the same parent, sizes it to the gap and turns it to face along the line
 * between the nodes. With Auto set, the path is built on enable and destroyed on disable.
 */
using UnityEngine;
using Assets.Scripts.Common;

namespace Assets.Scripts.Behaviour
{
	public class PathNode : Script
	{
		#region Fields

		public Color Color = ColorHelper.GetColor(255, 180, 0, 200);

		public int Height = 10;
		public Transform From;
		public bool Auto;

		private GameObject _mapPath;

		#endregion

		#region Public Methods and Operators

		public void OnEnable()
		{
			if (Auto)
			{
				Initialize();
			}
		}

		public void OnDisable()
		{
			if (Auto)
			{
				Destroy(_mapPath);
			}
		}

		public void Initialize()
		{
			_mapPath = PrefabsHelper.Instantiate("MapPath", transform.parent);

			var sprite = _mapPath.GetComponent<UISprite>();
			// The length is measured between local positions and truncated to int, while the
			// midpoint and angle below use world positions.
			var length = (int)Vector2.Distance(transform.localPosition, From.localPosition);

			sprite.SetDimensions(length, Height);
			sprite.color = Color;
			sprite.transform.position = (transform.position + From.position) / 2;
			sprite.transform.Rotate(0, 0, RotationHelper.Angle(transform.position - From.position) + 90);
		}

		#endregion
	}
}
