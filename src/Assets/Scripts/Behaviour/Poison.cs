/*
 * Hits Target with poison damage once on start and then every second while it lives. When a tick
 * kills the target, the battle is told of the kill with the overkill amount, and the component
 * removes itself. A target already dead at a tick just removes the component.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	public class Poison : Script
	{
		#region Public Methods and Operators

		public Unit Target;

		public int Damage;

		public void Start()
		{
			DamageLoop();
		}

		public void DamageLoop()
		{
			if (Target.Health > 0)
			{
				Target.Hit(new HitParams { Damage = Damage, Poison = true });

				if (Target.Health > 0)
				{
					TaskScheduler.CreateTask(DamageLoop, 1.0f);
				}
				else
				{
					// Negated health is the overkill; for example, health -7 after the hit passes
					// 7.
					Interface.UI.Battle.MonsterKilled(Target.Get<Enemy>(), false, -Target.Health);
					Destroy(this);
				}
			}
			else
			{
				Destroy(this);
			}
		}

		#endregion
	}
}
