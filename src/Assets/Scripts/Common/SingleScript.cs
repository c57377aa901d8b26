/*
 * Static accessor for the one T in the scene, found on first use and found again after the cached
 * object is destroyed.
 */
namespace Assets.Scripts.Common
{
	public class SingleScript<T> : Script where T : Script
	{
		#region Static Fields

		private static T _instance;

		#endregion

		#region Public Properties

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}

				return _instance;
			}
		}

		#endregion
	}
}
