/*
 * Record of an effect on a unit, with its end in game time and attribute values keyed by skill
 * attribute.
 */
using System.Collections.Generic;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Common
{
	public class ActiveEffect
	{
		public ActiveEffectId Id;

		public float EndTime;

		public Dictionary<SkillAttributeId, int> Attributes = new Dictionary<SkillAttributeId, int>();
	}
}
