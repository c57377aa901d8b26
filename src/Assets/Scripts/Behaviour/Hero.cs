/*
 * Drives the player's hero in battle: Initialize loads stats from HeroParams and sets animation
 * paths from the equipped items in Profile. Each frame, Update turns new clicks or touches into a
 * target choice and then runs a plain attack or releases a charged skill. ForecastHit rolls the
 * whole outcome of a hit (miss, evade, block, critical, damage) up front, and DoDamage later
 * applies that prepared HitParams, usually from an effect callback. Skills are dispatched by id
 * string through SkillUnavailable and UseSkill, which spend energy and can disable the button that
 * fired them. Shared state links the steps: Target is reused across attacks, the _charge fields
 * connect the two presses of ChargedStrike, and _actionTime feeds the idle bonus in Blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Animations;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using static Assets.Scripts.Interface.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
    /// <summary>
    /// Player-side Unit whose rolls come from Params. Base Unit members such as Health, Energy,
    /// ActiveEffects, Animation and Nodes are used as inherited.
    /// </summary>
    public class Hero : Unit
    {
        #region Constants

        /// <summary>
        /// Filled by InitializeBody with the name of the profile's HeroId enum value, giving one
        /// head folder per hero.
        /// </summary>
        public const string HeadPath = "Animation/Hero/Head/{0}/";
        public const string BodyPath = "Animation/Hero/Body/";

        #endregion

        #region Variables

        [Header("Animation Parts")]
        public MapleAnimation HeadAnimation;
        public MapleAnimation BodyAnimation;
        public MapleAnimation WeaponAnimation;
        public MapleAnimation ArmorAnimation;
        public MapleAnimation HelmetAnimation;
        public MapleAnimation BackGlovesAnimation;
        /// <summary>
        /// Its texture depth becomes MaxDepth in Initialize. InitializeEquipment hides it for
        /// two-handed weapons that are not bows.
        /// </summary>
        public MapleAnimationFilled FrontGlovesAnimation;
        public MapleAnimation BootsAnimation;
        public MapleAnimation ShieldAnimation;

        [HideInInspector]
        public Enemy Target;

        [HideInInspector]
        public HeroParams Params;

        /// <summary>
        /// Cached once in Initialize from the profile's equipped weapon and read only by
        /// SkillUnavailable. InitializeEquipment does not refresh it.
        /// </summary>
        private ItemParams _weapon;
        /// <summary>
        /// True between the first and second press of ChargedStrike. While set, clicks in Update
        /// replay _chargeSkill instead of attacking.
        /// </summary>
        private bool _charge;
        /// <summary>
        /// Time.time at the first ChargedStrike press. The release measures the hold time from this
        /// value.
        /// </summary>
        private float _chargeTime;
        /// <summary>
        /// Pentagram that started the charge, kept so Update can pass it back to UseSkill.
        /// </summary>
        private List<int> _chargeSkill;

        /// <summary>
        /// Time of the last attack that had a living target or the last successful skill. Blocked
        /// gives an idle bonus when more than 0.5 s has passed since then.
        /// </summary>
        private float _actionTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Starts the hero at full health and energy.
        /// </summary>
        public void Initialize(HeroParams heroParams, int depth)
        {
            Initialize(heroParams, heroParams.HealthMax.Int, heroParams.EnergyMax.Int, depth);
        }

        /// <summary>
        /// Order matters: Params must be set before the max values are read, and
        /// InitializeEquipment must pick the animation set before PlayStand runs.
        /// </summary>
        public void Initialize(HeroParams heroParams, int health, int energy, int depth)
        {
            Params = heroParams;
            Health = health;
            Energy = energy;
            HealthMax = Params.HealthMax.Int;
            EnergyMax = Params.EnergyMax.Int;
            MaxDepth = FrontGlovesAnimation.Texture.depth;
            HealthBar.Initialize(Health, HealthMax);
            EnergyBar.Initialize(Energy, EnergyMax);
            InitializeBody();
            InitializeEquipment(Profile.Instance.Equipped.Select(i => i.Id), depth);
            Animation.PlayStand();
            SaveNodes();
            // SingleOrDefault throws if more than one equipped item is a weapon. It yields null
            // when none is equipped, which makes every weapon-based skill unavailable.
            _weapon = Profile.Instance.Equipped.Select(i => Items.Get(i)).SingleOrDefault(i => i.Type == ItemType.Weapon);
            _charge = false;
        }

        #endregion

        #region Update

        public void Update()
        {
            // While time is stopped, all input is ignored.
            if (Time.timeScale <= 0)
                return;

            // A left mouse press or any touch that began this frame counts as a click.
            var click = Input.GetMouseButtonDown(0) || Input.touches.Any(i => i.phase == TouchPhase.Began);
            // Dead heroes and an active pentagram both suppress attacks.
            if (click && Health > 0 && !Pentagram.Instance.InUse())
            {
                var clicks = new List<Vector2>();
                foreach (var touch in Input.touches.Where(i => i.phase == TouchPhase.Began))
                    clicks.Add(touch.position);
                // When no touch began, the mouse position stands in as the single click point.
                if (clicks.Count == 0)
                    clicks.Add(Input.mousePosition);
                // If any click point lands on a 2D collider, the whole input is dropped for this
                // frame, so none of the points attack.
                foreach (var position in clicks)
                    if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero).collider != null)
                        return;
                // Each click point retargets and acts separately, so two simultaneous touches give
                // two attacks in one frame. While charging, the stored pentagram goes through
                // UseSkill, whose ChargedStrike branch releases the charge.
                foreach (var position in clicks)
                {
                    Target = GetTarget(Camera.main.ScreenToWorldPoint(position));
                    if (_charge)
                    {
                        UseSkill(_chargeSkill);
                    }
                    else
                    {
                        Attack();
                    }
                }
            }
        }

        #endregion

        #region Battle

        /// <summary>
        /// Iterates over a copy of Battle.Enemies so the loop is unaffected if the collection
        /// changes during damage. The fixed 9999 damage skips ForecastHit, so no miss, evade or
        /// block is rolled, and Critical stays false, so poison and vampiric effects do not
        /// trigger.
        /// </summary>
        public void KillEnemies()
        {
            var enemies = Battle.Enemies.ToList();
            foreach (var enemy in enemies)
                DoDamage(new HitParams { Attacker = this, Target = enemy, Damage = 9999 }, null);
        }

        public override bool Missed()
        {
            // Accuracy is a percentage turned into a fraction before the chance roll. Missed is
            // the negation of a successful accuracy roll.
            return !CRandom.Chance(Params.Accuracy.Float / 100);
        }

        public override bool Evaded()
        {
            // Adrenaline closes part of the gap to certain evasion. For example, evasion 0.2 with
            // IncEvasion 50 becomes 0.2 + 0.8 × 0.5 = 0.6.
            var evasion = Params.Evasion.Float / 100;
            if (ActiveEffects.ContainsKey(ActiveEffectId.AdrenalineEvasion))
            {
                float bonus = ActiveEffects[ActiveEffectId.AdrenalineEvasion].Attributes[SkillAttributeId.IncEvasion] / 100f;
                evasion += (1 - evasion) * bonus;
                Debug.Log("SurvivalEvasion");
            }
            return CRandom.Chance(evasion);
        }

        public override bool Blocked(out int block)
        {
            // ShieldBlock is both the gate and the amount later subtracted from damage. A value of
            // zero or below means no block is possible.
            block = Params.Attributes[AttributeId.ShieldBlock].Int;
            if (block <= 0)
                return false;
            var blockChance = Params.BlockChance.Float / 100;
            // Idle bonus when the hero has not acted for over 0.5 s. Chances up to 0.5 gain a flat
            // 0.2, for example 0.3 becomes 0.5. Higher chances gain half of what remains, for
            // example 0.6 becomes 0.8, so the result never exceeds 1.
            if (Time.time - _actionTime > 0.5)
            {
                if (blockChance <= 0.5)
                    blockChance += 0.2f;
                else
                    blockChance += (1 - blockChance) / 2;
                Debug.Log("Block bonus");
            }
            return block > 0 && CRandom.Chance(blockChance);
        }

        public override bool CriticalHit()
        {
            return CRandom.Chance(Params.CriticalChance.Float / 100);
        }

        public void Attack()
        {
            // The swing animation plays even with no target. A custom swing is scheduled under
            // this unit's Id after the attack length.
            var attackLength = Animation.PlayAttack();
            if (Animation.Params.CustomSwing)
                TaskScheduler.CreateTask(() => Animation.PlayCustomSwing(Animation.Params.Swing.Action), Id, attackLength);
            // Without a living target only the animation plays, and _actionTime stays unchanged.
            if (Target == null || Target.Health <= 0)
                return;

            // Range 0 means melee: damage is applied at once, with the hit effect passed as the
            // callback. Ranged attacks defer DoDamage to the shot effect's callback.
            if (Params.Attributes[AttributeId.Range] == 0)
            {
                var hitParams = ForecastHit(Target);
                DoDamage(hitParams, () => Effects.Instance.CreateHit(hitParams));
            }
            else
            {
                var hitParams = ForecastHit(Target);
                Effects.Instance.CreateShot(hitParams, () => DoDamage(hitParams), 90);
                // Double Shot fires a second shot with the same HitParams, so the same rolled
                // outcome is applied twice rather than re-rolled.
                if (ActiveEffects.ContainsKey(ActiveEffectId.DoubleShot))
                    Effects.Instance.CreateShot(hitParams, () => DoDamage(hitParams), 90);
            }
            _actionTime = Time.time;
        }

        public override void Die()
        {
            Animation.PlayDeath();
            AudioPlayer.Instance.PlayEffect(AudioPlayer.Instance.LocationFailed, false);
            // Ends the battle through Battle with both flags false.
            Battle.CompleteBattle(false, false);
        }

        #endregion

        #region Private methods
        
        public void InitializeBody()
        {
            // The stored integer is cast to HeroId, and string.Format writes the enum's name into
            // HeadPath, or its number if the value is undefined.
            var heroId = (HeroId) Profile.Instance.HeroId.Int;
            HeadAnimation.Path = string.Format(HeadPath, heroId);
            BodyAnimation.Path = BodyPath;
        }

        public void InitializeEquipment(IEnumerable<string> equipment, int depth = 0)
        {
            // Optional slots use SingleOrDefault, which throws if two items share a slot. Gloves
            // use Single, so exactly one glove must be equipped or this throws.
            var items = equipment.Select(i => Items.Get(i)).ToList();
            var helmet = items.SingleOrDefault(i => i.Type == ItemType.Helmet);
            var shield = items.SingleOrDefault(i => i.Type == ItemType.Shield);
            var weapon = items.SingleOrDefault(i => i.Type == ItemType.Weapon);
            var armor = items.SingleOrDefault(i => i.Type == ItemType.Armor);
            var gloves = items.Single(i => i.Type == ItemType.Glove);
            BackGlovesAnimation.Path = gloves.Path;
            FrontGlovesAnimation.Path = gloves.Path;
            FrontGlovesAnimation.Disabled = weapon != null && weapon.Tags.Contains(ItemTag.Weapon2H) && !weapon.Tags.Contains(ItemTag.Bow);
            // Boots are passed with no item, so the boots layer is always deactivated.
            InitializeOptionalEquipmentAnimation(BootsAnimation);
            InitializeOptionalEquipmentAnimation(HelmetAnimation, helmet);
            InitializeOptionalEquipmentAnimation(ArmorAnimation, armor);
            InitializeOptionalEquipmentAnimation(ShieldAnimation, shield);
            InitializeOptionalEquipmentAnimation(WeaponAnimation, weapon);
            // Picks the human animation set from the weapon's tags, or with null tags when
            // unarmed.
            InitializeAnimation(weapon);
        }

        protected virtual void InitializeAnimation(ItemParams weapon)
        {
            Animation.Initialize(HumanAnimations.Get(weapon == null ? null : weapon.Tags));
        }

        /// <summary>
        /// An empty slot deactivates the layer's GameObject. Otherwise the layer is reactivated and
        /// pointed at the item's animation path.
        /// </summary>
        private static void InitializeOptionalEquipmentAnimation(MapleAnimation mapleAnimation, ItemParams item = null)
        {
            if (item == null)
            {
                mapleAnimation.gameObject.SetActive(false);
                return;
            }
            mapleAnimation.gameObject.SetActive(true);
            mapleAnimation.Path = item.Path;
        }

        /// <summary>
        /// Picks the enemy nearest to the hero's own position, used when retargeting without a
        /// click.
        /// </summary>
        private Enemy GetTarget()
        {
            return GetTarget(transform.position);
        }

        /// <summary>
        /// Returns null when there are no enemies or none are alive. Melee heroes only consider
        /// front-row enemies whenever at least one living enemy is in front. The result is the
        /// living candidate whose Center node is closest to the given point.
        /// </summary>
        private Enemy GetTarget(Vector2 position)
        {
            var enemies = Battle.Enemies;
            if (enemies.Count == 0)
                return null;
            var activeEnemies = enemies.Where(i => i.Health > 0).ToList();
            if (Params.Attributes[AttributeId.Range] == 0)
            {
                if (activeEnemies.Any(i => i.Front))
                    activeEnemies.RemoveAll(i => !i.Front);
            }
            return activeEnemies.OrderBy(i => Vector2.Distance(i.Nodes[UIWidget.Pivot.Center], position)).FirstOrDefault();
        }

        /// <summary>
        /// Nothing extra happens when the base DoDamage reports false. On-hit extras apply only to
        /// critical hits that deal positive damage.
        /// </summary>
        protected void DoDamage(HitParams hitParams, Action effect = null)
        {
            if (!base.DoDamage(hitParams, effect))
                return;
            if (hitParams.Critical && hitParams.Damage > 0)
            {
                if (Params.Attributes[AttributeId.Poison] > 0)
                {
                    // A single Poison component per target accumulates damage: later critical hits
                    // add to it instead of stacking components.
                    var poison = hitParams.Target.gameObject.GetComponent<Poison>();
                    if (poison == null)
                    {
                        poison = hitParams.Target.gameObject.AddComponent<Poison>();
                        poison.Target = hitParams.Target;
                    }
                    poison.Damage += Params.Attributes[AttributeId.Poison].Int;
                }
                if (Params.Attributes[AttributeId.Vampiric] > 0)
                {
                    // Target.Health + Damage is the target's health before the hit, if the base
                    // DoDamage has already subtracted the damage. This caps healing at the health
                    // actually removed. For example, target at 30, damage 50 and Vampiric 10 gives
                    // min(50, 30) × 0.1 = 3 health restored.
                    var health = (int) (Math.Min(hitParams.Damage, hitParams.Target.Health + hitParams.Damage)*Params.Attributes[AttributeId.Vampiric].Float/100);
                    RestoreHealth(health);
                }
            }
            if (hitParams.Target.Health <= 0)
            {
                // Math.Abs of the now non-positive health passes the overkill amount. After the
                // kill the hero retargets from its own position.
                Battle.MonsterKilled(hitParams.Target.Get<Enemy>(), hitParams.Critical, Math.Abs(hitParams.Target.Health));
                Target = GetTarget();
            }
        }

        /// <summary>
        /// Skills pass DenyCritical so that their own damage multipliers are not combined with a
        /// critical hit.
        /// </summary>
        private enum HitPreconditions
        {
            DenyCritical = 0
        }

        private HitParams ForecastHit(Enemy target, params HitPreconditions[] preconditions)
        {
            // Rolls base damage between DamageMin and DamageMax + 1, then defers to the overload
            // that builds the full hit.
            int damage = CRandom.GetRandom(Params.Attributes[AttributeId.DamageMin].Int, Params.Attributes[AttributeId.DamageMax].Int + 1);
            return ForecastHit(target, damage, preconditions);
        }

        private HitParams ForecastHit(Enemy target, int damage, params HitPreconditions[] preconditions)
        {
            // Returns null for a missing or dead target, so no rolls are made.
            if (target == null || target.Health <= 0)
                return null;

            // Rage scales the rolled base damage before any reduction. For example, 20 with
            // IncDamage 25 becomes 25.
            if (ActiveEffects.ContainsKey(ActiveEffectId.Rage))
            {
                var bonus = ActiveEffects[ActiveEffectId.Rage].Attributes[SkillAttributeId.IncDamage] / 100f;
                damage = (int) (damage * (1 + bonus));
                Debug.Log("RageIncDamage");
            }

            var hitParams = new HitParams();
            hitParams.Attacker = this;
            hitParams.Target = target;
            hitParams.HitType = (Params.Attributes[AttributeId.Range] > 0) ? HitType.Arrow : HitType.Melee;
            // Miss and evade are both rolled even when the first succeeds. A miss or evade returns
            // with Damage left at its default.
            hitParams.Miss = Missed();
            hitParams.Evade = target.Evaded();

            if (hitParams.Miss || hitParams.Evade)
                return hitParams;

            hitParams.Damage = damage;

            int block;
            hitParams.Block = target.Blocked(out block);
            // A blocked hit can never be critical, and DenyCritical suppresses the critical roll
            // entirely.
            hitParams.Critical = !hitParams.Block && !preconditions.Contains(HitPreconditions.DenyCritical) && CriticalHit();

            // Reduction order: Blunt cuts protection by its percentage, then Critical Expert cuts
            // it further on critical hits. Block is subtracted, the result after protection is
            // floored at 1, Holy is added against undead, and the critical multiplier comes last.
            // For example, 20 damage against protection 10 with Blunt 50 gives 20 − 5 = 15, and a
            // critical hit with CriticalPower 50 turns that into 22.
            var protection = target.Params.Protection;
            if (protection > 0 && Params.Attributes[AttributeId.Blunt] > 0)
                protection = (int) (protection*(1 - Params.Attributes[AttributeId.Blunt].Float/100));
            if (hitParams.Critical && Params.CriticalExpert > 0)
                protection = (int) Math.Max(0, protection*(1 - Params.CriticalExpert.Float/100));
            if (hitParams.Block)
                hitParams.Damage -= block;
            hitParams.Damage = Math.Max(1, hitParams.Damage - protection);
            if (target.Params.Type == UnitType.Undead && Params.Attributes[AttributeId.Holy] > 0)
                hitParams.Damage += Params.Attributes[AttributeId.Holy].Int;
            if (hitParams.Critical)
                hitParams.Damage = (int) (hitParams.Damage*(1 + Params.CriticalPower.Float/100));
            return hitParams;
        }

        #endregion

        #region Skills

        /// <summary>
        /// Looks up the skill drawn as a pentagram. With no button, no cooldown is applied.
        /// </summary>
        public bool UseSkill(List<int> pentagram)
        {
            return UseSkill(Skills.Get(pentagram), null);
        }

        public bool UseSkill(SkillUseButton button)
        {
            return UseSkill(button.SkillParams, button);
        }

        /// <summary>
        /// Energy is deducted only when the inner UseSkill returns the learned skill. Both the
        /// start and the release of ChargedStrike pass through here, so each press spends energy.
        /// </summary>
        private bool UseSkill(SkillParams skillParams, SkillUseButton button)
        {
            if (skillParams == null || Health <= 0)
                return false;

            var memoSkill = UseSkill(skillParams, skillParams.Pentagram, button);
            if (memoSkill == null)
                return false;
            var level = memoSkill.Level.Int;
            Energy -= skillParams.Energy[level];
            EnergyBar.Initialize(Energy, EnergyMax);
            _actionTime = Time.time;
            return true;
        }

        private MemoSkill UseSkill(SkillParams skillParams, IEnumerable<int> pentagram, SkillUseButton button)
        {
            // The skill must be learned in the profile. Its level indexes both the Energy array
            // and every attribute lookup.
            var memoSkill = Profile.Instance.Skills.SingleOrDefault(i => i.Id == skillParams.Id);
            if (memoSkill == null)
                return null;
            var level = memoSkill.Level.Int;
            if (Energy < skillParams.Energy[level])
                return null;

            // A missing or dead target is replaced before the availability check, so a kill
            // between casts does not block the next skill.
            if (Target == null || Target.Health <= 0)
                Target = GetTarget();

            // Seconds the triggering button stays disabled. Each case can override it, and 2 s is
            // the default.
            var disable = 2f;

            if (SkillUnavailable(skillParams))
                return null;

            switch (skillParams.Id)
            {
                case "PowerStrike":
                    {
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);
                        // The Count attribute serves as a whole-number damage multiplier for this
                        // strike.
                        hitParams.Damage*= skillParams.GetAttribute(SkillAttributeId.Count, level);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreatePowerStrike(hitParams, () => DoDamage(hitParams));
                    }
                    break;
                case "StunStrike":
                    {
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);
                        // The stun roll is made now but applied in the effect callback, only if
                        // the hit did not miss and the target is not already stunned. Time
                        // attributes are stored in milliseconds.
                        var stun = CRandom.Chance(skillParams.GetAttribute(SkillAttributeId.Chance, level));
                        var seconds = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        hitParams.Damage*= skillParams.GetAttribute(SkillAttributeId.Count, level);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreateStunStrike(hitParams, () =>
                        {
                            if (stun && hitParams.Target != null && !hitParams.Miss && !hitParams.Target.ActiveEffects.ContainsKey(ActiveEffectId.Stun))
                            {
                                hitParams.Stun = true;        
                                hitParams.Target.Stun(seconds);
                            }
                            DoDamage(hitParams);
                        });
                    }
                    break;
                case "ChargedStrike":
                    // On release, the hold time is compared with a ±0.2 s window around
                    // targetTime. With targetTime 1.0: a 0.5 s hold gives 8 × 0.5^1.5 ≈ 2.83
                    // ("Weak"), 0.7 s gives ≈ 4.69 ("Good" since 0.7 > 0.75), 0.9 s falls in the
                    // window for 12 × 0.9^1.5 ≈ 10.2 ("Mega"), and anything past 1.2 s gives a
                    // fixed 4 ("Over").
                    if (_charge)
                    {
                        _charge = false;
                        var time = Time.time - _chargeTime;
                        var targetTime = skillParams.GetAttribute(SkillAttributeId.Time, level) / 1000f;
                        double bonus;
                        string text;
                        if (time < targetTime - 0.2f)
                        {
                            bonus = 8 * Math.Pow(time, 1.5);
                            text = time > 0.75 * targetTime ? "Good charge" : "Weak charge";
                        }
                        else if (time > targetTime + 0.2f)
                        {
                            bonus = 4 * Math.Pow(targetTime, 1.5);
                            text = "Over charge";
                        }
                        else
                        {
                            bonus = 12 * Math.Pow(time, 1.5);
                            text = "Mega charge";
                        }
                        Debug.Log("time=" + time);
                        Debug.Log("targetTime=" + targetTime);
                        Debug.Log("bonus=" + bonus);
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);

                        hitParams.Damage = (int)(hitParams.Damage * bonus);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreateChargedStrike(hitParams, () => DoDamage(hitParams));
                        Effects.Instance.CreateCommentPopup(Nodes[UIWidget.Pivot.Top], text);
                        // The button stays disabled for 5 s after a release. Starting the charge
                        // keeps the default 2 s.
                        disable = 5;
                    }
                    else
                    {
                        // First press: the pentagram is stored so the next click in Update replays
                        // it and reaches the release branch.
                        _charge = true;
                        _chargeTime = Time.time;
                        _chargeSkill = pentagram.ToList();
                        Animation.PlayCharge();
                    }
                    break;
                case "MortalBlow":
                    {
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);
                        // An extra Chance(50) roll can also turn the hit into a miss, on top of
                        // the normal miss and evade rolls.
                        hitParams.Miss |= CRandom.Chance(50);
                        hitParams.Damage*= skillParams.GetAttribute(SkillAttributeId.Count, level);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreateMortalBlow(hitParams, () => DoDamage(hitParams));
                        disable = 1;
                    }
                    break;
                case "PowerShot":
                    {
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);
                        hitParams.Damage*= skillParams.GetAttribute(SkillAttributeId.Count, level);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreatePowerShot(hitParams, () => DoDamage(hitParams));
                    }
                    break;
                case "FrozenShot":
                    {
                        var hitParams = ForecastHit(Target, HitPreconditions.DenyCritical);
                        var freeze = CRandom.Chance(skillParams.GetAttribute(SkillAttributeId.Chance, level));
                        var seconds = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        hitParams.Damage*= skillParams.GetAttribute(SkillAttributeId.Count, level);
                        hitParams.HitType = HitType.Special;
                        Animation.PlayAttack();
                        Effects.Instance.CreateFrozenShot(hitParams, () =>
                        {
                            if (freeze && hitParams.Target != null && !hitParams.Miss && !hitParams.Target.ActiveEffects.ContainsKey(ActiveEffectId.Freeze))
                            {
                                hitParams.Freeze = true;
                                hitParams.Target.GetComponent<Enemy>().Freeze(seconds, 0.5f);
                            }          
                            DoDamage(hitParams);
                        });
                    }
                    break;
                case "StormShot":
                    // Fires Count shots 0.1 s apart. Each shot picks a random living enemy at the
                    // moment it fires, so shots spread over whoever is still alive.
                    var count = skillParams.GetAttribute(SkillAttributeId.Count, level);
                    Animation.PlayAttack();
                    for (var i = 0; i < count; ++i)
                        TaskScheduler.CreateTask(() => Effects.Instance.CreateStormShot(() =>
                        {
                            var targets = Battle.Enemies.Where(j => j.Health > 0).ToList();
                            if (targets.Count > 0)
                            {
                                // With only one living enemy, a Chance(30) roll can skip the shot.
                                if (targets.Count == 1 && CRandom.Chance(30))
                                    return;
                                var target = targets[CRandom.GetRandom(targets.Count)];
                                // Unlike the other skills, storm shots use the normal forecast, so
                                // they can be critical and trigger poison or vampiric effects.
                                var hitParams = ForecastHit(target);
                                DoDamage(hitParams, () => Effects.Instance.CreateShotHit(target, hitParams.Critical));
                            }
                        }), Id, i*0.1f);
                    // Keeps the button disabled until the last shot plus one second. For example,
                    // 5 shots give 0.4 + 1 = 1.4 s.
                    disable = (count - 1) * 0.1f + 1;
                    break;
                case "DoubleShot":
                    {
                        var time = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        // Timed buffs register in ActiveEffects and schedule their own removal
                        // after the duration. Dictionary.Add throws on a duplicate key, and
                        // SkillUnavailable refuses a recast while the buff is active.
                        var activeEffect = new ActiveEffect { Id = ActiveEffectId.DoubleShot, EndTime = Time.time + time };
                        ActiveEffects.Add(activeEffect.Id, activeEffect);
                        Effects.Instance.CreateSurvivalBase(this);
                        TaskScheduler.CreateTask(() =>
                        {
                            ActiveEffects.Remove(activeEffect.Id);
                        }, Id, time);
                        // The button stays disabled for the whole buff duration.
                        disable = time;
                    }
                    break;
                case "AdrenalineDefense":
                    {
                        var time = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        // Only the defense bonus is stored here. This file does not read
                        // IncDefense.
                        var activeEffect = new ActiveEffect
                        {
                            Id = ActiveEffectId.AdrenalineDefense,
                            EndTime = Time.time + time,
                            Attributes = new Dictionary<SkillAttributeId, int>
                            {
                                {SkillAttributeId.IncDefense, skillParams.GetAttribute(SkillAttributeId.IncDefense, level)}
                            }
                        };
                        ActiveEffects.Add(activeEffect.Id, activeEffect);
                        Effects.Instance.CreateSurvivalBase(this);
                        TaskScheduler.CreateTask(() =>
                        {
                            ActiveEffects.Remove(activeEffect.Id);
                        }, Id, time);
                        disable = time;
                    }
                    break;
                case "AdrenalineEvasion":
                    {
                        var time = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        var activeEffect = new ActiveEffect
                        {
                            Id = ActiveEffectId.AdrenalineEvasion,
                            EndTime = Time.time + time,
                            Attributes = new Dictionary<SkillAttributeId, int>
                            {
                                {SkillAttributeId.IncEvasion, skillParams.GetAttribute(SkillAttributeId.IncEvasion, level)}
                            }
                        };
                        ActiveEffects.Add(activeEffect.Id, activeEffect);
                        Effects.Instance.CreateSurvivalBase(this);
                        TaskScheduler.CreateTask(() =>
                        {
                            ActiveEffects.Remove(activeEffect.Id);
                        }, Id, time);
                        disable = time;
                    }
                    break;
                case "Rage":
                    {
                        var time = skillParams.GetAttribute(SkillAttributeId.Time, level)/1000f;
                        // Rage stores both bonuses. ForecastHit reads IncDamage while the effect
                        // is present.
                        var activeEffect = new ActiveEffect
                        {
                            Id = ActiveEffectId.Rage,
                            EndTime = Time.time + time,
                            Attributes = new Dictionary<SkillAttributeId, int>
                            {
                                {SkillAttributeId.IncDamage, skillParams.GetAttribute(SkillAttributeId.IncDamage, level)},
                                {SkillAttributeId.IncDefense, skillParams.GetAttribute(SkillAttributeId.IncDefense, level)}
                            }
                        };
                        ActiveEffects.Add(activeEffect.Id, activeEffect);
                        Effects.Instance.CreateSurvivalBase(this);
                        TaskScheduler.CreateTask(() =>
                        {
                            ActiveEffects.Remove(activeEffect.Id);
                        }, Id, time);
                        disable = time;
                    }
                    break;
            }

            // Cooldowns apply only to button-triggered uses. Pentagram casts never disable a
            // button.
            if (button != null && disable > 0)
                button.Disable(disable);
            return memoSkill;
        }

        /// <summary>
        /// Returns true when the skill cannot be used. checkTarget = false lets callers judge
        /// availability without a current target. Any unlisted id throws NotImplementedException,
        /// and UseSkill calls this for every skill.
        /// </summary>
        public bool SkillUnavailable(SkillParams skillParams, bool checkTarget = true)
        {
            switch (skillParams.Id)
            {
                case "PowerStrike":
                    // Power Strike needs a weapon with no Range attribute, that is, a melee
                    // weapon.
                    return (checkTarget && Target == null) || _weapon == null || _weapon.GetAttribute(AttributeId.Range) > 0;
                case "StunStrike":
                    return (checkTarget && Target == null) || _weapon == null || !_weapon.Tags.Contains(ItemTag.Hammer);
                case "ChargedStrike":
                    // Charged Strike requires a two-handed weapon that is not a bow.
                    return (checkTarget && Target == null) || _weapon == null || !_weapon.Tags.Contains(ItemTag.Weapon2H) || _weapon.Tags.Contains(ItemTag.Bow);
                case "MortalBlow":
                    return (checkTarget && Target == null) || _weapon == null || !_weapon.Tags.Contains(ItemTag.Dagger);
                case "PowerShot":
                case "FrozenShot":
                case "StormShot":
                    return (checkTarget && Target == null) || _weapon == null || !_weapon.Tags.Contains(ItemTag.Bow);
                case "DoubleShot":
                    return _weapon == null || !_weapon.Tags.Contains(ItemTag.Bow) || ActiveEffects.ContainsKey(ActiveEffectId.DoubleShot);
                case "AdrenalineDefense":
                    // The Adrenaline skills only unlock at or below 30% health. For example, with
                    // HealthMax 100, health 31 is refused and 30 is allowed.
                    return Health > 0.3 * HealthMax || ActiveEffects.ContainsKey(ActiveEffectId.AdrenalineDefense);
                case "AdrenalineEvasion":
                    return Health > 0.3 * HealthMax || ActiveEffects.ContainsKey(ActiveEffectId.AdrenalineEvasion);
                case "Rage":
                    return ActiveEffects.ContainsKey(ActiveEffectId.Rage);
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion
    }
}
