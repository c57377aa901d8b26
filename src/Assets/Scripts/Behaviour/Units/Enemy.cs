/*
 * Drives one enemy in battle. Initialize sets its health, attributes, scale and draw depth from
 * its params. Start then aims the enemy at the battle hero and schedules its first attack.
 * AttackLoop rolls damage for each hit frame, queues a DoDamage task for each hit and reschedules
 * itself. All these tasks are keyed by Id, so Die can cancel them at once. Freeze slows the enemy
 * through its attack delay and animation speed until UnFreeze reverts it. After the death
 * animation the object is destroyed and the next wave is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using static Assets.Scripts.Interface.UI;
using UnityEngine;
using ParticleSystem = UnityEngine.ParticleSystem;

namespace Assets.Scripts.Behaviour
{
    public class Enemy : Unit
    {
        public EnemyParams Params;
        public UILabel LevelText;
        [HideInInspector]
        public Hero Target;
        [HideInInspector]
        public bool Front;
        [HideInInspector]
        public Dictionary<EnemyAttributeId, int> Attributes = new Dictionary<EnemyAttributeId, int>();
        /// <summary>
        /// Factor passed to Freeze, kept so UnFreeze can undo exactly the same scaling.
        /// </summary>
        private float _freezeValue;
        private GameObject _freezeParticles;

        /// <summary>
        /// Call once per enemy: Attributes.Add throws on the duplicate keys a second call would
        /// add. y is the row used for draw depth.
        /// </summary>
        public void Initialize(EnemyParams enemyParams, int y)
        {
            Params = enemyParams;
            Health = HealthMax = Params.Health;

            Animation.Parts[0].Path = enemyParams.AnimationParams.Path;
            Animation.Initialize(enemyParams.AnimationParams);
            Animation.PlayStand();
            // Only the first matching size tag applies, checked in the order 50, 75, 125, 150.
            // Without any size tag the scale is left unchanged.
            if (enemyParams.Tags != null)
            {
                if (enemyParams.Tags.Contains(EnemyTag.Size50))
                {
                    Animation.transform.localScale = 0.5f * Vector3.one;
                }
                else if (enemyParams.Tags.Contains(EnemyTag.Size75))
                {
                    Animation.transform.localScale = 0.75f * Vector3.one;
                }
                else if (enemyParams.Tags.Contains(EnemyTag.Size125))
                {
                    Animation.transform.localScale = 1.25f * Vector3.one;
                }
                else if (enemyParams.Tags.Contains(EnemyTag.Size150))
                {
                    Animation.transform.localScale = 1.5f * Vector3.one;
                }
            }

            foreach (EnemyAttributeId attributeId in Enum.GetValues(typeof(EnemyAttributeId)))
            {
                Attributes.Add(attributeId, 0);
            }
            // Evasion and critical chance start at 1 before the params' bonuses are added. Every
            // other attribute starts at 0.
            Attributes[EnemyAttributeId.Evasion] = 1;
            Attributes[EnemyAttributeId.CriticalChance] = 1;
            foreach (var attribute in Params.Attributes)
            {
                Attributes[attribute.Id] += attribute.Value;
            }

            // Larger rows get lower depth, e.g. y = 3 gives 1000 - 30 = 970. The custom swing
            // texture then gets 971 so it draws just above its own unit.
            Animation.Parts[0].Texture.depth = MaxDepth = 1000 - 10 * y;
            if (Animation.Params.CustomSwing && Animation.SwingAnimation != null)
            {
                Animation.SwingAnimation.Texture.depth = MaxDepth + 1;
            }
            if (LevelText != null && Params.Id != "Chest")
            {
                LevelText.SetText(enemyParams.Level);
            }

            // Runs after scaling, so the nodes that Start and Freeze read later match the final
            // size.
            SaveNodes();
        }

        public void Start()
        {
            Target = Battle.Hero;
            // Both ranges decide the initial delay. An enemy with shorter reach than the hero
            // plays its move animation first.
            var range = Target.Params.Attributes[AttributeId.Range].Int;
            var delay = GetAttackDelay(Params.AttackDelay, Params.Range, range);

            if (Params.Range < Target.Params.Attributes[AttributeId.Range])
            {
                Animation.PlayMove();
            }

            // Enemies without an attack delay or maximum damage never enter AttackLoop. They only
            // return to the stand animation once the delay has passed.
            if (Params.AttackDelay > 0 && Params.AttackMax > 0)
            {
                TaskScheduler.CreateTask(AttackLoop, Id, delay);
            }
            else
            {
                TaskScheduler.CreateTask(Animation.PlayStand, Id, delay);
            }

            HealthBar.transform.position = Nodes[UIWidget.Pivot.Top];
        }

        public void AttackLoop()
        {
            // A missing or dead target, or a stun, skips only this swing. The rescheduling at the
            // end still runs, so attacks resume once the stun is gone.
            if (Target != null && Target.Health > 0 && !ActiveEffects.ContainsKey(ActiveEffectId.Stun))
            {
                List<float> times;

                if (Params.HitFrames.Any())
                {
                    // One damage roll is made per returned time, so an attack with several hit
                    // frames makes several independent hits.
                    times = Animation.PlayAttack(Params.HitFrames);
                }
                else
                {
                    times = new List<float>
                    {
                        Animation.PlayAttack()
                    };
                }

                foreach (var time in times)
                {
                    var damage = CRandom.GetRandom(Params.AttackMin, Params.AttackMax + 1);
                    var protection = Target.Params.Attributes[AttributeId.Protection].Int;     // def bonus from active skills
                    float protectionBonus = 0;

                    // IncDefense percentages from all of the hero's active effects add up. For
                    // example, 20 and 30 give 0.5, so a protection of 10 becomes (int)(10 * 1.5) =
                    // 15.
                    foreach (var effect in Target.ActiveEffects.Values)
                    {
                        if (effect.Attributes.ContainsKey(SkillAttributeId.IncDefense))
                        {
                            protectionBonus += effect.Attributes[SkillAttributeId.IncDefense] / 100f;
                        }
                    }

                    if (protectionBonus > 0)
                    {
                        protection = (int)(protection * (1 + protectionBonus));
                        Debug.Log("pbonus");
                    }

                    // Protection can never reduce a hit below 1 damage.
                    damage = Math.Max(1, damage - protection);

                    var hitParams = new HitParams
                    {
                        Attacker = this,
                        Target = Target,
                        HitType = Params.Range > 0 ? HitType.Arrow : HitType.Melee,
                        Miss = Missed(),
                        Evade = Target.Evaded(),
                        Block = Target.Blocked(out int block),
                        Damage = damage
                    };

                    // A blocked hit subtracts the hero's block value, still with a floor of 1, and
                    // skips the critical roll entirely.
                    if (hitParams.Block)
                    {
                        hitParams.Damage = Math.Max(1, hitParams.Damage - block);
                    }
                    else
                    {
                        hitParams.Critical = CriticalHit();

                        if (hitParams.Critical)
                        {
                            // The bonus added already contains the base, e.g. damage 10 with
                            // CriticalPower 50 adds (int)(10 * 1.5) = 15, for 25 in total.
                            hitParams.Damage += (int)(
                                hitParams.Damage * (1 + Attributes[EnemyAttributeId.CriticalPower] / 100f)
                            );
                        }
                    }

                    // Each hit lands at its animation time. Being keyed by Id, the hit is dropped
                    // if the enemy dies first.
                    TaskScheduler.CreateTask(() =>
                    {
                        DoDamage(hitParams);
                    }, Id, time);
                }
            }

            TaskScheduler.CreateTask(AttackLoop, Id, Params.AttackDelay);
        }

        /// <summary>
        /// A static method so callers can compute the delay without an instance. With attackDelay 2
        /// and a random factor of 500, the delay is 2 * 500 / 1000 = 1 s. An enemy that outranges
        /// the hero ignores that value and gets 0 to 0.3 s instead. A shorter-ranged enemy gets
        /// (heroRange - range) / 1000 s added, e.g. 5 - 0 gives +0.005 s.
        /// </summary>
        public static float GetAttackDelay(float attackDelay, int range, int heroRange)
        {
            var delay = attackDelay * CRandom.GetRandom(300, 700) / 1000f;
            if (range > heroRange)
            {
                delay = CRandom.GetRandom(0, 300) / 1000f;
            }
            else if (range < heroRange)
            {
                delay += (heroRange - range) / 1000f;
            }
            return delay;
        }

        public void Freeze(float seconds, float value)
        {
            // Freezes do not stack: a second freeze while one is active does nothing and does not
            // extend it.
            if (ActiveEffects.ContainsKey(ActiveEffectId.Freeze)) return;

            ActiveEffects.Add(ActiveEffectId.Freeze, null);
            // value scales both speeds. For example, 0.5 turns an attack delay of 2 into 4 and
            // halves the animation speed. The change is made on Params itself, so UnFreeze must
            // divide it back out.
            Params.AttackDelay /= value;
            Animation.Parts[0].SpeedUp *= value;
            Animation.Parts[0].Texture.color = ColorHelper.GetColor(120, 255, 255);
            _freezeValue = value;
            _freezeParticles = PrefabsHelper.Instantiate("Particles/Freeze", transform);
            _freezeParticles.transform.position = Nodes[UIWidget.Pivot.Center];

            TaskScheduler.CreateTask(UnFreeze, Id, seconds);
        }

        private void UnFreeze()
        {
            ActiveEffects.Remove(ActiveEffectId.Freeze);
            Params.AttackDelay *= _freezeValue;
            Animation.Parts[0].SpeedUp /= _freezeValue;
            Animation.Parts[0].Texture.color = ColorHelper.GetColor(255, 255, 255);
            Destroy(_freezeParticles);
        }

        /// <summary>
        /// If the attack has no ball action, damage is applied at once with the hit effect as its
        /// callback. Otherwise a shot is created, and damage is applied, without a hit effect, when
        /// the shot calls back.
        /// </summary>
        private void DoDamage(HitParams hitParams)
        {
            if (Animation.Params.CustomSwing)
            {
                Animation.PlayCustomSwing(Animation.Params.Swing.Action);
            }

            if (string.IsNullOrEmpty(Params.AnimationParams.AttackBallAction))
            {
                DoDamage(hitParams, CreateHit);
            }
            else
            {
                SingleScript<Effects>.Instance.CreateEnemyShot(hitParams, () =>
                {
                    DoDamage(hitParams, null);
                }, Params);
            }
        }

        protected void CreateHit()
        {
            // The "Default" action uses the generic hit effect. Any other name plays that action
            // from this enemy's own animation path.
            if (Params.AnimationParams.AttackHitAction == "Default")
            {
                SingleScript<Effects>.Instance.CreateHit(Target);
            }
            else
            {
                SingleScript<Effects>.Instance.CreateHit(
                    Target,
                    Animation.Parts[0].Path,
                    Params.AnimationParams.AttackHitAction
                );
            }
        }

        public override void Die()
        {
            // The freeze is reverted here because the scheduled UnFreeze task is cancelled by the
            // Kill below, and the particles and attack delay would otherwise stay changed.
            if (ActiveEffects.ContainsKey(ActiveEffectId.Freeze))
            {
                UnFreeze();
            }

            TaskScheduler.Kill(Id);
            Destroy(HealthBar.gameObject);
            // The private Destroy runs when the death animation finishes, which removes the object
            // and starts the next wave.
            Animation.PlayDeath(Destroy, Params.AnimationParams.Death.DelayMin);

            if (Params.AnimationParams.Death.TweenAlpha)
            {
                var tweenAlpha = gameObject.AddComponent<TweenAlpha>();
                // The fade covers the second half of the death delay, e.g. DelayMin 1 waits 0.5 s
                // and then fades over 0.5 s.
                tweenAlpha.delay = tweenAlpha.duration = Params.AnimationParams.Death.DelayMin / 2;
                tweenAlpha.from = 1;
                tweenAlpha.to = 0;
            }
        }

        public override bool Missed()
        {
            return CRandom.Chance(5);
        }

        public override bool Evaded()
        {
            // An enemy whose id is "Chest" never evades.
            return Params.Id != "Chest" && CRandom.Chance(Attributes[EnemyAttributeId.Evasion]);
        }

        public override bool CriticalHit()
        {
            return CRandom.Chance(Attributes[EnemyAttributeId.CriticalChance]);
        }

        public override bool Blocked(out int block)
        {
            // The shield value is set on every call, even when the block roll fails.
            block = Attributes[EnemyAttributeId.Shield];

            return CRandom.Chance(Attributes[EnemyAttributeId.Blocking]);
        }

        private void Destroy()
        {
            Destroy(gameObject);
            // After a PreBoss enemy the next wave is created without delay. In all other cases the
            // delay is 0.5 s.
            Battle.CreateNextWave(Params.Tags != null && Params.Tags.Contains(EnemyTag.PreBoss) ? 0f : 0.5f);
        }
    }

    public class EnemyDummy : Enemy
    {
        /// <summary>
        /// Plays only the stand animation: no target is set and no attack is scheduled.
        /// </summary>
        public void Start()
        {
            Animation.PlayStand();
        }
    }
}
