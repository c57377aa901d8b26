/*
 * Base MonoBehaviour whose Id is the Unity instance ID, used as the TaskScheduler key, with
 * shorthands for GetComponent and FindObjectOfType.
 */
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class Script : MonoBehaviour
	{
		#region Public Properties

		public int Id
		{
			get { return GetInstanceID(); }
		}

		#endregion

		#region Public Methods and Operators

		public T Get<T>() where T : Component
		{
			return GetComponent<T>();
		}

		public static T Find<T>() where T : Object
		{
			return FindObjectOfType<T>();
		}

		#endregion
	}
}
