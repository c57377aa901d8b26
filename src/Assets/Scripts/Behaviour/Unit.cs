/*
 * Base for battle units that hold health, energy, bars and active effects, while subclasses decide
 * miss, evade, block, critical hit and death. DoDamage checks a hit against its target. Hit then
 * lowers health, updates the bar, shows a popup, plays a sound and calls Die when health reaches
 * zero. Stun and the restore methods use the same bars and popups, and the TaskScheduler keyed by
 * Id.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Animations;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
	public abstract class Unit : Script
	{
		#region Constants

		private const float BarTime = 0.25f;

		#endregion

		#region Fields

		public UnitAnimation Animation;

		public ProgressBar HealthBar;

		public ProgressBar EnergyBar;

		[HideInInspector]
		public int Health;

		[HideInInspector]
		public int HealthMax;

		[HideInInspector]
		public int Energy;

		[HideInInspector]
		public int EnergyMax;

		[HideInInspector]
		public int MaxDepth;

		public readonly Dictionary<UIWidget.Pivot, Vector2> Nodes = new Dictionary<UIWidget.Pivot, Vector2>();

		public readonly Dictionary<ActiveEffectId, ActiveEffect> ActiveEffects = new Dictionary<ActiveEffectId, ActiveEffect>();

		#endregion

		#region Public Methods and Operators

		public abstract bool Missed();

		public abstract bool Evaded();

		public abstract bool Blocked(out int block);

		public abstract bool CriticalHit();

		public abstract void Die();

		public void SaveNodes()
		{
			var texture = Animation.Parts[0].Texture;

			// Bottom is the texture's own position; Center and Top are points half and full
			// texture height above it in local space, turned into world positions.
			Nodes[UIWidget.Pivot.Bottom] = texture.transform.position;
			Nodes[UIWidget.Pivot.Center] = texture.transform.TransformPoint(new Vector3(0, texture.height / 2f));
			Nodes[UIWidget.Pivot.Top] = texture.transform.TransformPoint(new Vector3(0, texture.height));
		}

		public void Hit(HitParams hitParams)
		{
			// Dead units ignore further hits, so Die runs once, on the hit that drops health to
			// zero or below.
			if (Health <= 0)
			{
				return;
			}

			Health -= hitParams.Damage;
			// Health may go negative, but the bar starts from zero.
			HealthBar.Initialize(Math.Max(0, Health), HealthMax, BarTime);

			SingleScript<Effects>.Instance.CreateHitPopup(this, hitParams);
			SingleScript<Effects>.Instance.CreateHitSound(hitParams);

			if (Health <= 0)
			{
				Die();
			}
		}

		public void RestoreHealth(int value)
		{
			// Restores at most the missing amount: with health 80 of 100, a value of 50 restores
			// 20, and the popup shows 20.
			value = Math.Min(value, HealthMax - Health);
			Health += value;
			HealthBar.Initialize(Health, HealthMax, BarTime);
			SingleScript<Effects>.Instance.CreateRestorePopup(this, value, true);
		}

		public void RestoreEnergy(int value)
		{
			value = Math.Min(value, EnergyMax - Energy);
			Energy += value;
			EnergyBar.Initialize(Energy, EnergyMax, BarTime);
			SingleScript<Effects>.Instance.CreateRestorePopup(this, value, false);
		}

		public void Stun(float seconds)
		{
			// EndTime is absolute game time; each stun replaces the entry, and a scheduled task
			// removes it after the duration.
			ActiveEffects[ActiveEffectId.Stun] = new ActiveEffect { Id = ActiveEffectId.Stun, EndTime = Time.time + seconds };
			SingleScript<Effects>.Instance.CreateStun(this, seconds);
			TaskScheduler.CreateTask(() => ActiveEffects.Remove(ActiveEffectId.Stun), Id, seconds);
		}

		#endregion

		#region Methods

		protected bool DoDamage(HitParams hitParams, Action effect)
		{
			var target = hitParams.Target;

			if (target == null || target.Health <= 0)
			{
				return false;
			}

			// A miss takes precedence over an evade in the popup text, and in both cases neither
			// the effect nor Hit runs.
			if (hitParams.Miss || hitParams.Evade)
			{
				SingleScript<Effects>.Instance.CreateMissPopup(target, hitParams.Miss ? "Miss" : "Evade");
				return false;
			}

			if (effect != null)
			{
				effect();
			}

			target.Hit(hitParams);

			return true;
		}

		#endregion
	}
}
