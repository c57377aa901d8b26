/*
 * Spawns the visual and audio feedback for combat: hit sparks, floating damage and reward text,
 * projectile and skill animations, and status effects on units. Simple effects use a single
 * animation prefab, and projectile or skill effects use a cast/ball/hit prefab. Both are created
 * through two private factories that put the new effect in front of the target's sprites. Callers
 * pass a HitParams or a Unit, and the effect is then positioned from the unit's pivot nodes.
 * Projectile and skill methods take a callback that fires when the animation arrives, so game
 * logic can apply damage at impact. On a hit, some methods wrap that callback to add particles and
 * a sound.
 */
using System;
using System.Linq;
using Assets.Scripts.Animations;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
    /// <summary>
    /// Holds the colors, audio player and popup parent that its effect methods use, and derives
    /// from SingleScript&lt;Effects&gt;.
    /// </summary>
    public class Effects : SingleScript<Effects>
    {
        /// <summary>
        /// Animation folder for the basic ranged shot, shared by the plain shot, its hit spark and
        /// the StormShot skill.
        /// </summary>
        public const string ShotAnimation = "Animation/Effects/Shot/";
        public const string MeleeHitAnimation = "Animation/Effects/MeleeHit/";

        /// <summary>
        /// Parent transform under which every popup and effect prefab is instantiated.
        /// </summary>
        public Transform Transform;
        public AudioPlayer AudioPlayer;

        /// <summary>
        /// Each popup kind has a text color paired with a gradient color, and both are passed
        /// together to Popup.Initialize.
        /// </summary>
        public Color HitColor;
        public Color HitGradient;
        public Color CriticalColor;
        public Color CriticalGradient;
        public Color BlockColor;
        public Color BlockGradient;
        public Color MissColor;
        public Color MissGradient;
        public Color RestoreHealthColor;
        public Color RestoreHealthGradient;
        public Color RestoreEnergyColor;
        public Color RestoreEnergyGradient;
        public Color ExpColor;
        public Color ExpGradient;
        public Color DropColor;
        public Color DropGradient;
        public Color CoinColor;
        public Color CoinGradient;
        public Color PoisonColor;
        public Color PoisonGradient;
        public Color StunColor;
        public Color StunGradient;
        public Color FreezeColor;
        public Color FreezeGradient;
        public Color CommentColor;
        public Color CommentGradient;

        /// <summary>
        /// Resource paths for the two effect prefabs built by CreateMapleAnimationEffect and
        /// CreateMapleEffect.
        /// </summary>
        private const string MapleAnimationEffectPath = "Effects/MapleAnimationEffect";
        private const string MapleComplexEffectPath = "Effects/MapleComplexEffect";
        /// <summary>
        /// Vertical popup offset before scaling; CreateHitPopup divides it by 500 (80 / 500 =
        /// 0.16), while the miss and restore popups add it unscaled to localPosition.
        /// </summary>
        private const int PopupHeight = 80;

        /// <summary>
        /// Maps a skill id to its animation folder: "StormShot" reuses the shot folder, the three
        /// buff skills share one common folder, and any other id maps to its own folder, e.g.
        /// "PowerStrike" gives "Animation/Skills/PowerStrike/".
        /// </summary>
        public static string GetSkillAnimation(string skillId)
        {
            string animation;
            switch (skillId)
            {
                case "StormShot":
                    animation = ShotAnimation;
                    break;
                case "AdrenalineEvasion":
                case "AdrenalineDefense":
                case "Rage":
                    animation = "Animation/Skills/CommonEffect/";
                    break;
                default:
                    animation = $"Animation/Skills/{skillId}/";
                    break;
            }
            return animation;
        }

        /// <summary>
        /// Uses only the target and critical flag of the hit; a null target is handled by the
        /// overload it reaches.
        /// </summary>
        public void CreateHit(HitParams hitParams)
        {
            CreateHit(hitParams.Target, hitParams.Critical);
        }

        /// <summary>
        /// Default melee spark with the fixed "attack1.info.hit" action; the critical flag is
        /// passed through but that overload never reads it.
        /// </summary>
        public void CreateHit(Unit target, bool critical = false)
        {
            CreateHit(target, MeleeHitAnimation, "attack1.info.hit", critical);
        }

        /// <summary>
        /// Plays a one-shot animation at the target's feet. A null target returns before anything
        /// is instantiated, so callers may pass a unit that is already gone.
        /// </summary>
        public void CreateHit(Unit target, string path, string action, bool critical = false, bool rotate = false)
        {
            if (target == null)
            {
                return;
            }

            var mapleEffect = CreateMapleAnimationEffect(target.MaxDepth);
            mapleEffect.Path = path;
            // Textures are loaded for the action before AnimateAndDestroy is called with the same
            // action name, so both calls must use the same string.
            mapleEffect.LoadTexturesByLink(action);
            mapleEffect.SpeedUp = 1;
            mapleEffect.AnimateAndDestroy(action);
            // Copies the flip of the target's first animation part so the spark faces the same way
            // as the unit.
            mapleEffect.Texture.flip = target.Animation.Parts[0].Texture.flip;
            // Horizontal jitter of GetRandom(-10, 10) / 100, so a roll of 10 moves the spark 0.1
            // units right of the bottom pivot.
            mapleEffect.transform.position = target.Nodes[UIWidget.Pivot.Bottom] + new Vector2(CRandom.GetRandom(-10, 10), 0) / 100;
            mapleEffect.transform.localScale = 2 * Vector3.one;
            // Parenting happens after position and scale are set, and Unity's parent setter keeps
            // world position and scale, so the spark stays put and then follows the unit.
            mapleEffect.transform.parent = target.transform;
            if (rotate)
            {
                mapleEffect.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            }
        }

        public void CreateShotHit(HitParams hitParams)
        {
            CreateShotHit(hitParams.Target, hitParams.Critical);
        }

        /// <summary>
        /// Impact spark for a shot, anchored at the target's center rather than its feet. It is
        /// played at double speed and always given a random rotation.
        /// </summary>
        public void CreateShotHit(Unit target, bool critical = false)
        {
            if (target == null)
            {
                return;
            }
            var mapleEffect = CreateMapleAnimationEffect(target.MaxDepth);
            // A critical uses a separate action from the shot folder and a scale of 3 instead of
            // 2, so crits look larger.
            var action = critical ? "CharLevel.25.hit.0" : "hit.0";
            mapleEffect.Path = ShotAnimation;
            mapleEffect.LoadTexturesByLink(action);
            mapleEffect.SpeedUp = 2;
            mapleEffect.AnimateAndDestroy(action);
            mapleEffect.transform.position = target.Nodes[UIWidget.Pivot.Center] + new Vector2(CRandom.GetRandom(-10, 10), 0) / 100;
            mapleEffect.transform.localScale = Vector3.one * (critical ? 3 : 2);
            mapleEffect.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            mapleEffect.transform.parent = target.transform;
        }

        /// <summary>
        /// Builds the floating damage text. The first true flag wins, in the order Critical, Block,
        /// Poison, Stun, Freeze, so a critical blocked hit shows "Crit".
        /// </summary>
        public void CreateHitPopup(Unit unit, HitParams hitParams)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Hit", Transform).GetComponent<Popup>();
            String label;
            Color textColor, textGradient;
            if (hitParams.Critical)
            {
                label = "Crit";
                textColor = CriticalColor; textGradient = CriticalGradient;
            }
            else if (hitParams.Block)
            {
                label = "Block";
                textColor = BlockColor; textGradient = BlockGradient;
            }
            else if (hitParams.Poison)
            {
                label = "Poison";
                textColor = PoisonColor; textGradient = PoisonGradient;
            }
            else if (hitParams.Stun)
            {
                label = "Stun";
                textColor = StunColor; textGradient = StunGradient;
            }
            else if (hitParams.Freeze)
            {
                label = "Freeze";
                textColor = FreezeColor; textGradient = FreezeGradient;
            }
            else
            {
                label = null;
                textColor = HitColor; textGradient = HitGradient;
            }
            // Offset is divided by 500 before being added to the world-space pivot, so the x
            // jitter of up to 40 becomes 0.08 and the height 80 becomes 0.16.
            popup.transform.position = unit.Nodes[UIWidget.Pivot.Center] +
                                       new Vector2(CRandom.GetRandom(-40, 40), PopupHeight) / 500;
            // No label only happens in the plain-hit branch, which always shows the damage, e.g.
            // "-12".
            if (label.IsNull())
            {
                popup.Initialize($"-{hitParams.Damage}", textColor, textGradient);
            }
            else
            {
                // Zero damage shows the label alone (a full block shows "Block"), otherwise both,
                // e.g. damage 15 with Poison shows "-15 Poison".
                popup.Initialize(hitParams.Damage == 0 ? $"{label}" : $"-{hitParams.Damage} {label}", textColor, textGradient);
            }
        }

        /// <summary>
        /// A block plays the shield sound and returns before the hit type is read, so a blocked hit
        /// of any type never reaches the switch.
        /// </summary>
        public void CreateHitSound(HitParams hitParams)
        {
            if (hitParams.Block)
            {
                AudioPlayer.PlayEffect(AudioPlayer.ShieldBlock);
                return;
            }
            switch (hitParams.HitType)
            {
                case HitType.Melee:
                    // The second argument tells the player whether the target is a Hero; the
                    // critical flag only picks which clip plays.
                    AudioPlayer.PlayEffect(hitParams.Critical ? AudioPlayer.MeleeCriticalHit : AudioPlayer.MeleeHit, hitParams.Target is Hero);
                    break;
                case HitType.Arrow:
                    AudioPlayer.PlayEffect(hitParams.Critical ? AudioPlayer.ArrowCriticalHit : AudioPlayer.ArrowHit, hitParams.Target is Hero);
                    break;
                // Unknown and Special hits are silent here; any HitType value not listed throws
                // NotImplementedException, so a new type must be added to this switch.
                case HitType.Unknown:
                case HitType.Special:
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Shows the miss text in a smaller font than damage popups and plays the miss sound, again
        /// passing whether the target is a Hero.
        /// </summary>
        public void CreateMissPopup(Unit target, String comment)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Hit", Transform).GetComponent<Popup>();
            popup.transform.position = target.Nodes[UIWidget.Pivot.Center];
            // This offset is added to localPosition without dividing by 500, unlike
            // CreateHitPopup, so it is in the parent's local units.
            popup.transform.localPosition += new Vector3(CRandom.GetRandom(-40, 40), PopupHeight);
            popup.Text.fontSize = 30;
            popup.Initialize(comment, MissColor, MissGradient);
            AudioPlayer.PlayEffect(AudioPlayer.Miss, target is Hero);
        }

        /// <summary>
        /// The health flag picks both the health or energy color and its matching gradient; the
        /// text is always prefixed with "+".
        /// </summary>
        public void CreateRestorePopup(Unit target, Int32 value, Boolean health)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Restore", Transform).GetComponent<Popup>();
            popup.transform.position = target.Nodes[UIWidget.Pivot.Center];
            popup.transform.localPosition += new Vector3(0, PopupHeight);
            popup.Initialize($"+{value}", health ? RestoreHealthColor : RestoreEnergyColor, health ? RestoreHealthGradient : RestoreEnergyGradient);
        }

        /// <summary>
        /// Positioned exactly at the given world position, with no offset or sound.
        /// </summary>
        public void CreateExpPopup(Vector2 position, Int32 exp)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Exp", Transform).GetComponent<Popup>();
            popup.transform.position = position;
            popup.Initialize($"+{exp} EXP", ExpColor, ExpGradient);
        }

        /// <summary>
        /// Raised by 40 / 500 = 0.08 above the given position, and it plays the coin-collect sound.
        /// </summary>
        public void CreateCoinPopup(Vector2 position, Int32 gold)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Coin", Transform).GetComponent<Popup>();
            popup.transform.position = position + new Vector2(0, 40) / 500;
            popup.Initialize($"{gold} G", CoinColor, CoinGradient);
            AudioPlayer.PlayEffect(AudioPlayer.CollectCoins);
        }

        /// <summary>
        /// Gem drops are labelled directly; any other id is looked up with Items.Get and labelled
        /// with its item Type. Both cases play the coin-collect sound.
        /// </summary>
        public void CreateDropPopup(Vector2 position, String itemId, Int32 mod)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Drop", Transform).GetComponent<Popup>();
            popup.transform.position = position + new Vector2(0, 40) / 500;
            if (itemId == "Gem")
            {
                popup.Initialize("Gem", DropColor, DropGradient);
            }
            else
            {
                popup.Initialize(Convert.ToString(Items.Get(itemId).Type), DropColor, DropGradient);
            }
            AudioPlayer.PlayEffect(AudioPlayer.CollectCoins);
        }        

        /// <summary>
        /// Free-text popup at a world position with the comment colors and no sound.
        /// </summary>
        public void CreateCommentPopup(Vector2 position, String comment)
        {
            var popup = PrefabsHelper.Instantiate("Popups/Comment", Transform).GetComponent<Popup>();
            popup.transform.position = position;
            popup.Initialize(comment, CommentColor, CommentGradient);
        }

        /// <summary>
        /// Fires a bullet from in front of the attacker toward a jittered point on the target, then
        /// runs the callback when the animation is done.
        /// </summary>
        public void CreateShot(HitParams hitParams, Action callback, Single height = 90)
        {
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            // Start point is the attacker's bottom pivot plus (200, height ± 2) / 500; with the
            // default height 90 that is about (0.4, 0.18) above the feet.
            var hero = hitParams.Attacker.Nodes[UIWidget.Pivot.Bottom] + new Vector2(200, height + CRandom.GetRandom(-2, 2)) / 500;
            var enemy = hitParams.Target.Nodes[UIWidget.Pivot.Center] +
                        new Vector2(CRandom.GetRandom(-40, 40), CRandom.GetRandom(-30, 30)) / 500;
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeBall(ShotAnimation, "bullet", size: 4, speedUp: 1);
            // On a miss or evade no hit animation is configured, so the bullet flies without an
            // impact spark.
            if (!hitParams.Miss && !hitParams.Evade)
            {
                // Critical shots use the larger critical spark at size 3; normal shots use size 2.
                projectiles.InitializeHit(ShotAnimation, hitParams.Critical ? "CharLevel.25.hit.0" : "hit.0", hitParams.Critical ? 3 : 2, 2);
            }
            // Speed 2000; the extra arguments match those in CreatePowerShot and CreateFrozenShot,
            // while the melee skill strikes omit them.
            projectiles.Animate(hero, enemy, 2000, callback, 0, true);
            AudioPlayer.PlayEffect(AudioPlayer.ArrowShot);
        }

        /// <summary>
        /// Drops a bullet from high above onto a random point around the enemy position, using
        /// fixed coordinates instead of unit nodes and a fixed depth of 2000. It always plays a hit
        /// spark and plays no sound.
        /// </summary>
        public void CreateStormShot(Action callback)
        {
            var projectiles = CreateMapleEffect(2000);
            var hero = new Vector2(Constants.HeroPositionRanged.x + CRandom.GetRandom(-100, 300), 2000);
            var enemy = new Vector2(Constants.EnemyPosition.x + CRandom.GetRandom(-250, 250),
                        CRandom.GetRandom(-60, 60));
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeBall(ShotAnimation, "bullet", size: 4, speedUp: 1);
            projectiles.InitializeHit(ShotAnimation, "hit.0", 2, 2);
            projectiles.Animate(hero, enemy, 3000, callback);
        }

        /// <summary>
        /// Melee skills below share one pattern: cast animation, hit spark only on a hit, and on a
        /// hit a wrapped callback that also adds particles and a sound.
        /// </summary>
        public void CreatePowerStrike(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("PowerStrike");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            // Start x is taken from the attacker's local x minus 200 at a fixed height, and the
            // end is the shared enemy position with random x jitter.
            var hero = new Vector2(hitParams.Attacker.transform.localPosition.x - 200, 80);
            var enemy = new Vector2(Constants.EnemyPosition.x + CRandom.GetRandom(-40, 40), 80);
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeCast(path, "effect", size: 2, speedUp: 1);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", size: 1.5f, speedUp: 1);
                // Target transform and center are captured now, so the particles later spawn where
                // the target was when the strike began, under that transform.
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                // The caller's callback runs first, then particles and the power-skill sound; a
                // null callback would throw before the particles appear.
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.PowerSkills); });
            }
            else
            {
                // A miss or evade passes the callback through unchanged, so it gets no particles
                // or sound.
                projectiles.Animate(hero, enemy, 2000, callback);
            }
        }

        /// <summary>
        /// Same flow as CreatePowerStrike, but the cast starts from a fixed point instead of the
        /// attacker's position and uses smaller cast and larger hit sizes.
        /// </summary>
        public void CreateStunStrike(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("StunStrike");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var hero = new Vector2(-700, 130);
            var enemy = new Vector2(Constants.EnemyPosition.x + CRandom.GetRandom(-40, 40), 80);
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeCast(path, "effect", 1.5f, 1);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", 2, 1);
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.PowerSkills); });
            }
            else
            {
                projectiles.Animate(hero, enemy, 2000, callback);
            }
        }

        /// <summary>
        /// Same flow as CreateStunStrike, starting from a fixed point slightly further right.
        /// </summary>
        public void CreateChargedStrike(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("ChargedStrike");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var hero = new Vector2(-600, 130);
            var enemy = new Vector2(Constants.EnemyPosition.x + CRandom.GetRandom(-40, 40), 80);
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeCast(path, "effect", 1.5f, 1);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", 2, 1);
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.PowerSkills); });
            }
            else
            {
                projectiles.Animate(hero, enemy, 2000, callback);
            }
        }

        /// <summary>
        /// Same flow as CreatePowerStrike with both ends raised to height 100 and a size 2 cast.
        /// </summary>
        public void CreateMortalBlow(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("MortalBlow");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var hero = new Vector2(hitParams.Attacker.transform.localPosition.x - 200, 100);
            var enemy = new Vector2(Constants.EnemyPosition.x + CRandom.GetRandom(-40, 40), 100);
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeCast(path, "effect", 2, 1);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", size: 2, speedUp: 1);
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.PowerSkills); });
            }
            else
            {
                projectiles.Animate(hero, enemy, 2000, callback);
            }
        }

        /// <summary>
        /// Ranged skill with the same start and end points as CreateShot at height 90, but it uses
        /// the skill's own ball and hit, and on impact adds damage particles and the power-skill
        /// sound.
        /// </summary>
        public void CreatePowerShot(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("PowerShot");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var hero = hitParams.Attacker.Nodes[UIWidget.Pivot.Bottom] + new Vector2(200, (90 + CRandom.GetRandom(-2, 2))) / 500;
            var enemy = hitParams.Target.Nodes[UIWidget.Pivot.Center] +
                        new Vector2(CRandom.GetRandom(-40, 40), CRandom.GetRandom(-30, 30)) / 500;
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeBall(path, "ball", 1, 2);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", 2, 1);
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.PowerSkills); }, 0, true);
            }
            else
            {
                projectiles.Animate(hero, enemy, 2000, callback, 0, true);
            }
        }

        /// <summary>
        /// Same as CreatePowerShot except the impact uses ice particles and the frozen-arrow sound.
        /// </summary>
        public void CreateFrozenShot(HitParams hitParams, Action callback)
        {
            var path = GetSkillAnimation("FrozenShot");
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var hero = hitParams.Attacker.Nodes[UIWidget.Pivot.Bottom] + new Vector2(200, (90 + CRandom.GetRandom(-2, 2))) / 500;
            var enemy = hitParams.Target.Nodes[UIWidget.Pivot.Center] +
                        new Vector2(CRandom.GetRandom(-40, 40), CRandom.GetRandom(-30, 30)) / 500;
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.Hit.transform.rotation = Quaternion.Euler(0, 0, CRandom.GetRandom(0, 360));
            projectiles.InitializeBall(path, "ball", 1, 2);
            if (!hitParams.Miss && !hitParams.Evade)
            {
                projectiles.InitializeHit(path, "hit.0", 2, 1);
                var transform = hitParams.Target.transform;
                var position = hitParams.Target.Nodes[UIWidget.Pivot.Center];
                projectiles.Animate(hero, enemy, 2000, () => { callback.Invoke(); CreateIceDamageParticles(transform, position); AudioPlayer.PlayEffect(AudioPlayer.FrosenArrowHit); }, 0, true);
            }
            else
            {
                projectiles.Animate(hero, enemy, 2000, callback, 0, true);
            }
        }

        /// <summary>
        /// Enemy ranged attack driven by EnemyParams. The ball and hit actions come from the
        /// enemy's animation data, and the flight is horizontal because the end point keeps the
        /// start height.
        /// </summary>
        public void CreateEnemyShot(HitParams hitParams, Action callback, EnemyParams enemyParams)
        {
            var projectiles = CreateMapleEffect(hitParams.Target.MaxDepth);
            var from = new Vector2(hitParams.Attacker.transform.localPosition.x - 200, 100);
            var to = new Vector2(hitParams.Target.transform.localPosition.x + CRandom.GetRandom(-40, 40), from.y);
            // SingleOrDefault throws if the enemy has more than one BallSpeed attribute; when none
            // is found the speed falls back to 800.
            var speed = enemyParams.Attributes.SingleOrDefault(i => i.Id == EnemyAttributeId.BallSpeed);
            projectiles.transform.localPosition = Vector3.zero;
            projectiles.InitializeBall(enemyParams.AnimationParams.Path, enemyParams.AnimationParams.AttackBallAction, 2, 2);
            // The hit animation is set without checking miss or evade, so enemy shots always show
            // an impact.
            projectiles.InitializeHit(enemyParams.AnimationParams.Path, enemyParams.AnimationParams.AttackHitAction, 2, 1);
            projectiles.Animate(from, to, speed == null ? 800 : speed.Value, callback);
        }

        /// <summary>
        /// Loops a stun animation above the target's head and destroys it after delay seconds, so
        /// the caller's delay sets how long the stun shows.
        /// </summary>
        public void CreateStun(Unit target, Single delay)
        {
            var effect = CreateMapleAnimationEffect(target.MaxDepth);
            effect.Path = "Animation/Effects/Stun/";
            // Overrides the depth set by the factory with the first part's depth plus 100, placing
            // the stars above that part.
            effect.Texture.depth = target.Animation.Parts[0].Texture.depth + 100;
            effect.LoadTexturesByLink("mob");
            effect.SpeedUp = 1;
            effect.AnimateLoop("mob");
            effect.transform.localScale = 3 * Vector3.one;
            // Placed 80 / 500 = 0.16 below the top pivot so the loop sits on the head, not above
            // it.
            effect.transform.position = target.Nodes[UIWidget.Pivot.Top] - new Vector2(0, 80) / 500;
            effect.transform.parent = target.transform;
            Destroy(effect.gameObject, delay);
        }

        /// <summary>
        /// One-shot buff animation from the shared buff folder, drawn slightly below the target's
        /// center and followed by the common skill sound.
        /// </summary>
        public void CreateSurvivalBase(Unit target)
        {
            var effect = CreateMapleAnimationEffect(target.MaxDepth);
            effect.Path = GetSkillAnimation("Rage");
            effect.LoadTexturesByLink("effect");
            effect.SpeedUp = 1;
            effect.AnimateAndDestroy("effect");
            effect.transform.localScale = 3 * Vector3.one;
            effect.transform.position = target.Nodes[UIWidget.Pivot.Center] - new Vector2(0, 100) / 500;
            effect.transform.parent = target.transform;
            AudioPlayer.PlayEffect(AudioPlayer.UseSkillCommon);
        }

        /// <summary>
        /// Instantiates the single-animation prefab under Transform and sets its depth one above
        /// the given value, so the default 2000 gives 2001.
        /// </summary>
        private MapleAnimationEffect CreateMapleAnimationEffect(Int32 depth = 2000)
        {
            var effect = PrefabsHelper.Instantiate(MapleAnimationEffectPath, Transform).GetComponentInChildren<MapleAnimationEffect>();
            effect.Texture.depth = depth + 1;
            return effect;
        }

        /// <summary>
        /// Stacks the three parts at depth + 1, + 2 and + 3, so the hit draws over the ball and the
        /// ball over the cast, all above the target.
        /// </summary>
        private MapleComplexEffect CreateMapleEffect(Int32 depth = 2000)
        {
            var effect = PrefabsHelper.Instantiate(MapleComplexEffectPath, Transform).GetComponentInChildren<MapleComplexEffect>();
            effect.Cast.Texture.depth = depth + 1;
            effect.Ball.Texture.depth = depth + 2;
            effect.Hit.Texture.depth = depth + 3;
            return effect;
        }

        /// <summary>
        /// Spawns the damage particle prefab under the given parent at a world position and
        /// destroys it after one second.
        /// </summary>
        private static void CreateDamageParticles(Transform parent, Vector2 position)
        {
            var particles = PrefabsHelper.Instantiate("Particles/Damage", parent);
            particles.transform.position = position;
            Destroy(particles, 1);
        }

        /// <summary>
        /// Same as CreateDamageParticles with the ice particle prefab, used only by the frozen
        /// shot.
        /// </summary>
        private static void CreateIceDamageParticles(Transform parent, Vector2 position)
        {
            var particles = PrefabsHelper.Instantiate("Particles/IceDamage", parent);
            particles.transform.position = position;
            Destroy(particles, 1);
        }
    }
}
