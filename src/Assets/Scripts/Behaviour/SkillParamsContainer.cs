/*
 * Holds one skill's parameters on a scene object, where SkillButton reads the id.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	[ExecuteInEditMode]
	public class SkillParamsContainer : Script
	{
		#region Fields

		public SkillParams Params;

		#endregion
	}
}
