/*
 * Runs one battle screen. It spawns the hero and enemies under Ground and advances a wave counter
 * that decides whether the next spawn is a regular enemy, a gang, a pre-boss, the boss, a chest or
 * the end of the battle. Kills become experience, coins and item drops stored in Profile.Instance.
 * OnOpen calls Preload when no hero exists yet, which builds the hero, the first wave and the
 * skill buttons. Later waves come from CreateNextWave, which does nothing while any enemy is
 * alive. OnClose cancels tasks scheduled under Id and clears everything spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Tweens;
using Assets.Scripts.Database;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Interface
{
  public class Battle: BaseInterface<Battle>
  {
    public Transform Ground;

    public UITexture Background;

    /// <summary>
    /// Set by Initialize and read by OnOpen for the background, so Initialize has to run before the
    /// screen opens.
    /// </summary>
    public Location Location;
    public Pentagram Pentagram;

    [HideInInspector]
    public Hero Hero;

    /// <summary>
    /// Live enemies of the current wave; MonsterKilled removes them, and CreateNextWave spawns
    /// nothing until the list is empty.
    /// </summary>
    [HideInInspector]
    public readonly List<Enemy> Enemies;

    /// <summary>
    /// When set, Initialize keeps the wave counter and snapshots, CreateHero restores the saved
    /// health and energy, and CreateNextWave skips location dialogs.
    /// </summary>
    private bool _resume;
    /// <summary>
    /// Trial battles give no kill rewards and play a different completion sound.
    /// </summary>
    private bool _trial;
    /// <summary>
    /// Hero health and energy captured at the start of each wave, used by CreateHero when resuming.
    /// </summary>
    private int _hp;
    private int _mp;

    public GameButton PauseButton;

    /// <summary>
    /// Number of waves spawned so far, compared with Location.EnemyCount: below it means regular
    /// waves, equal means the boss wave, +1 means chest, +2 means complete; it is advanced at spawn
    /// time, so during a kill it already points past the killed enemy's wave.
    /// </summary>
    private int _wave;
    /// <summary>
    /// Id of the last single enemy spawned, which CreateEnemy leaves out of the next pool.
    /// </summary>
    private string _lastEnemyId;

    [Header("Hero")]
    public UILabel HeroGold;
    public UILabel HeroLevel;
    public UILabel HeroExp;

    /// <summary>
    /// One button per potion unit on the belt, filled in order by RefreshPotions.
    /// </summary>
    public List<GameButton> PotionButtons;

    public ProgressBar ExpProgress;

    [Header("Panels")]
    public TweenPanel PausePanel;
    public TweenPanel CompletePanel;
    public TweenPanel SkillPanel;

    private readonly List<SkillUseButton> _skillUseButtons;

    public Battle()
    {
      _skillUseButtons = new List<SkillUseButton>();

      Enemies = new List<Enemy>();
    }

    public void Initialize(Location location, bool resume = false, bool trial = false)
    {
      // Without resume the wave counter and snapshots restart at zero; with resume they keep their
      // values, so the battle continues from the wave it left.
      Location = location;

      _resume = resume;
      _trial  = trial;

      if (!resume)
      {
        _wave = _hp = _mp = 0;
      }
    }

    public void Update()
    {
      foreach (var button in _skillUseButtons)
      {
        // Buttons still in their delay keep their state; the others follow Hero.SkillUnavailable
        // each frame. The buttons are created in Preload after the hero, so Hero is set whenever
        // the list has entries.
        if (!button.Delay)
        {
          button.Enabled = !Hero.SkillUnavailable(button.SkillParams, false);
        }
      }
    }

    public override void OnOpen()
    {
      // Preload runs here only when no hero has been created yet.
      if (Hero == null)
      {
        Preload();
      }

      Background.mainTexture       = Location.Background;
      Background.transform.localPosition = new Vector3(Location.BackgroundOffset, 0);

      InitializePanels();

      // The pentagram is told whether the profile's profession is Wizard.
      Pentagram.Initialize(Profile.Instance.GetProfession() == ProfessionId.Wizard);

      ExpProgress.Reset();

      RefreshExp();
      RefreshPotions();
      RefreshGold();

      PauseButton.Enabled = true;

      AudioPlayer.Instance.PlayMusic(GameMusic.Battle);
    }

    public void Preload()
    {
      var heroParams = Calculator.GetHeroParams();

      // Heroes with a Range attribute above zero stand at the ranged position.
      CreateHero(heroParams, heroParams.Attributes[AttributeId.Range] > 0 ? Constants.HeroPositionRanged : Constants.HeroPosition);
      // Spawns the first wave at once; _wave is zero here unless the battle is resumed.
      CreateNextWave();

      InitializeSkillPanel(heroParams);
    }

    public override void OnClose()
    {
      // Cancels pending CreateNextWave tasks so none fires after the screen closes.
      TaskScheduler.Kill(Id);

      Enemies.Clear();

      Ground.Clear();

      _skillUseButtons.Clear();

      SkillPanel.transform.Clear();

      Pentagram.Cleanup();

      AdsReward.RemoveBonus();

      AudioPlayer.Instance.StopMusic();
      AudioPlayer.Instance.PlayMusic(GameMusic.Menu);
    }
    /// <summary>
    /// Splits gold into coins. Example: gold 500 with GoldBonus 0.5 becomes 750. With count 2,
    /// coinValue is 375. The first coin is 375 scaled by up to about ±10% (say 390), leaving 360,
    /// which is not above coinValue, so it becomes the last coin. The last coin takes the
    /// remainder, so the coin count can differ from count. If gold is smaller than count, coinValue
    /// is 0 and every coin carries 1.
    /// </summary>
    private void CreateCoins(int gold, Vector2 center)
    {
      if (AdsReward.GoldBonus > 0)
      {
        gold += (int) (gold * AdsReward.GoldBonus);
      }

      // Kills while _wave is past EnemyCount (boss and chest) scatter more coins, plus one more
      // per 1000 gold.
      var count  = _wave <= Location.EnemyCount ? CRandom.GetRandom(1, 4) : CRandom.GetRandom(5, 11) + gold / 1000;
      var coinValue = gold / count;

      while (gold > 0)
      {
        var value = gold <= coinValue? gold : Math.Min(gold, coinValue);

        if (gold > coinValue)
        {
          value = Math.Min(gold, Math.Max(1, (int) (value * (1f + CRandom.GetRandom(-100, 100) / 1000f))));
        }

        gold -= value;

        CreateDropCoin(center, value);
      }
    }
    /// <summary>
    /// Throws the coin up with a random sideways push and stores its value as text in the button's
    /// Params.
    /// </summary>
    private void CreateDropCoin(Vector2 position, int gold)
    {
      var coin = PrefabsHelper.Instantiate("Drop/Coin", Ground);

      coin.transform.position = position;
      coin.GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(CRandom.GetRandom(-50, 30), 100 + CRandom.GetRandom(100)));

      var button = coin.GetComponentInChildren<GameButton>();

      button.Listener = this;
      button.Params   = Convert.ToString(gold);
    }

    private bool CreateDropItem(Vector2 position, string itemId)
    {
      // A unique item already held in Items or Equipped is not dropped; the false return keeps it
      // from counting as a drop for the sound.
      if (Items.Get(itemId).Tags.Contains(ItemTag.Unique))
      {
        if (Profile.Instance.Items.Any(i => i.Id == itemId) || Profile.Instance.Equipped.Any(i => i.Id == itemId))
        {
          return false;
        }
      }

      GameObject drop = null;
      switch (Items.Get(itemId).Type)
      {
        case ItemType.Weapon:
        case ItemType.Shield:
            drop = PrefabsHelper.Instantiate("Drop/Weapon", Ground);

            break;

        case ItemType.Armor:
        case ItemType.Helmet:
            drop = PrefabsHelper.Instantiate("Drop/Armor", Ground);

            break;

        // Currency items share the ring drop prefab.
        case ItemType.Currency:
        case ItemType.Ring:
            drop = PrefabsHelper.Instantiate("Drop/Ring", Ground);

            break;

        case ItemType.Potion:
            drop = PrefabsHelper.Instantiate("Drop/Potion", Ground);

            break;

        // Any item type not listed above throws, so new types need a prefab case here.
        default: throw new NotImplementedException();
      }

      drop.transform.position = position;
      // Sideways force of 20 to 45 in a direction picked with even chance, plus an upward push.
      drop.GetComponentInChildren<Rigidbody2D>().AddForce(new Vector2(CRandom.GetRandom(20, 45) * (CRandom.Chance(50)? 1 : -1), 100 + CRandom.GetRandom(100)));

      var button = drop.GetComponentInChildren<GameButton>();

      button.Listener = this;
      button.Params = itemId;

      return true;
    }

    public void Pause()
    {
      // Any nonzero time scale counts as running, so this call pauses; otherwise it resumes at 1
      // and returns to the skill panel.
      if (Time.timeScale > 0)
      {
        Time.timeScale = 0;

        ShowPanel(PausePanel);
        AudioPlayer.Instance.StopMusic();
      }
      else
      {
        Time.timeScale = 1;

        ShowPanel(SkillPanel);
        AudioPlayer.Instance.PlayMusic(GameMusic.Battle);
      }
    }

    public void CollectCoin(Vector2 position, int gold)
    {
      // Gold is kept as an item with id "Gold"; SingleOrDefault throws if the profile ever holds
      // two such entries.
      var memo = Profile.Instance.Items.SingleOrDefault(i => i.Id == "Gold");

      if (memo != null)
      {
        memo.Count += gold;
      }
      else
      {
        Profile.Instance.Items.Add(new MemoItem("Gold", gold));
      }

      Effects.Instance.CreateCoinPopup(position, gold);

      RefreshGold(true);
    }

    public void PickupDrop(Vector2 position, string itemId, int mod)
    {
      // Stacks are keyed by both id and mod, so the same item with another mod starts a new entry
      // with count 1.
      var memo = Profile.Instance.Items.SingleOrDefault(i => i.Id == itemId && i.Mod == mod);
      if (memo != null)
      {
        memo.Count++;
      }
      else
      {
        Profile.Instance.Items.Add(new MemoItem(itemId, mod, 1L));
      }

      Effects.Instance.CreateDropPopup(position, itemId, mod);

      RefreshPotions();
    }

    public void DrinkPotion(string potion)
    {
      // Single throws unless exactly one equipped entry has this id.
      var potionOnBelt = Profile.Instance.Equipped.Single(i => i.Id == potion);
      var hero         = Script.Find<Hero>();

      switch (potion)
      {
        case "HealthPotionSmall":
        case "HealthPotionMedium":
        case "HealthPotionLarge":
        {
            // The potion is used only when the hero is alive and not at full health; otherwise
            // nothing is consumed. The last unit removes the belt entry.
            if (hero.Health > 0 && hero.Health < hero.HealthMax)
            {
              if (potionOnBelt.Count > 1)
              {
                potionOnBelt.Count--;
              }
              else
              {
                Profile.Instance.Equipped.Remove(potionOnBelt);
              }

              var value = Items.Get(potion).GetAttribute(AttributeId.RestoreHealth);

              hero.RestoreHealth(value);

              RefreshPotions();
            }

            break;
        }

        case "EnergyPotionSmall":
        case "EnergyPotionMedium":
        case "EnergyPotionLarge":
        {
            // Energy potions are used only when energy is above zero and below its maximum.
            if (hero.Energy > 0 && hero.Energy < hero.EnergyMax)
            {
              if (potionOnBelt.Count > 1)
              {
                potionOnBelt.Count--;
              }
              else
              {
                Profile.Instance.Equipped.Remove(potionOnBelt);
              }

              var value = Items.Get(potion).GetAttribute(AttributeId.RestoreEnergy);

              hero.RestoreEnergy(value);

              RefreshPotions();
            }

            break;
        }
      }
    }

    public void CompleteBattle(bool completed, bool silent)
    {
      if (completed)
      {
        // Trial locations grant a profession instead of being added to the cleared list; other ids
        // are added once.
        if (Location.Id == "Trial.Warrior")
        {
          Profile.Instance.Profession = (int) ProfessionId.Warrior;
        }
        else if (Location.Id == "Trial.Scout")
        {
          Profile.Instance.Profession = (int) ProfessionId.Scout;
        }
        else if (!Profile.Instance.ClearedLocations.Contains(Location.Id))
        {
          Profile.Instance.ClearedLocations.Add(Location.Id);
        }

        // This location grants the ring only if it is neither in Items nor equipped.
        if (Location.Id == "DarkForest.5")
        {
          // Ariel's ring
          if (Profile.Instance.Items.All(i => i.Id != "ArielRing"))
          {
            if (Profile.Instance.Equipped.All(i => i.Id != "ArielRing"))
            {
              Profile.Instance.Items.Add(new MemoItem("ArielRing"));
            }
          }
        }
      }

      // The complete panel opens for wins and losses alike; silent only skips the music and sound
      // changes.
      ShowPanel(CompletePanel);

      PauseButton.Enabled = false;

      if (!silent)
      {
        AudioPlayer.Instance.StopMusic();

        if (completed)
        {
          AudioPlayer.Instance.PlayEffect(_trial ? AudioPlayer.Instance.TrialPassed : AudioPlayer.Instance.LocationCompleted, true);
        }
        else
        {
          AudioPlayer.Instance.PlayEffect(AudioPlayer.Instance.LocationFailed, true);
        }
      }
    }

    public void CreateNextWave(float delay)
    {
      // Scheduled under Id, so Kill(Id) in OnClose or before a dialog cancels it.
      TaskScheduler.CreateTask(() => CreateNextWave(), Id, delay);
    }

    public void CreateNextWave()
    {
      // Callers may ask after every kill; the wave only advances once all enemies are gone.
      if (Enemies.Count > 0)
      {
        return;
      }

      _hp = Hero.Health;
      _mp = Hero.Energy;

      // A gang whose Index is -1 belongs to the boss wave. SingleOrDefault throws if two gangs
      // match the same wave.
      var gang = Location.EnemyGangs.SingleOrDefault(i => _wave == (i.Index == -1? Location.EnemyCount : i.Index));

      // Example with EnemyCount 5: waves 0 to 3 are regular or gang waves, wave 4 uses the
      // pre-boss if one is set, wave 5 is the boss or its gang, wave 6 is the chest or the finish,
      // and wave 7 completes after the chest dies.
      if (_wave == Location.EnemyCount)
      {
        // Opening the dialog does not advance _wave, so a later call returns to this branch; with
        // _resume set the dialog is skipped and the spawn happens.
        if (!Location.Dialog.Id.IsNull() && Location.Dialog.PreBoss && !_resume)
        {
          UI.Navigator.OpenDialog();

          TaskScheduler.Kill(Id);
        }
        else
        {
          if (gang != null)
          {
            CreateGang(gang);
          }
          else
          {
            CreateBoss();
          }
        }
      }
      else if (_wave == Location.EnemyCount + 1)
      {
        if (!Location.Dialog.Id.IsNull() && !Location.Dialog.PreBoss && !_resume)
        {
          UI.Navigator.OpenDialog();

          TaskScheduler.Kill(Id);
        }
        else
        {
          if (Location.NoChest)
          {
            // Without a chest, the battle ends as soon as the boss wave is cleared.
            CompleteBattle(true, false);
          }
          else
          {
            CreateChest();
          }
        }
      }
      else if (_wave == Location.EnemyCount + 2)
      {
        // Reached only after the chest is killed.
        CompleteBattle(true, false);
      }
      else if (_wave == Location.EnemyCount - 1 && (Location.PreBoss.Enemy != null) )
      {
        // The pre-boss level is drawn with CRandom from its LevelMin to LevelMax + 1 bounds;
        // CreateEnemy advances _wave.
        CreateEnemy(Database.Enemies.GetParams(Location.PreBoss.Id, CRandom.GetRandom(Location.PreBoss.LevelMin, Location.PreBoss.LevelMax + 1)), Constants.EnemyPosition);
      }
      else
      {
        if (gang != null)
        {
          CreateGang(gang);
        }
        else
        {
          CreateEnemy();
        }
      }
    }
    private void CreateEnemy()
    {
      // Weighted pool in which each enemy appears Chance times. When the location has more than
      // one type, the last spawned type is left out after the first wave. Example: A with chance 3
      // and B with chance 1, last spawned A, gives pool [B].
      var pool = new List<LocationEnemy>();

      foreach (var i in Location.MainEnemies)
      {
        if (Location.MainEnemies.Count > 1 && _wave > 0 && _lastEnemyId == i.Id)
        {
          continue;
        }

        for (var k = 0; k < i.Chance; k++)
        {
          pool.Add(i);
        }
      }

      var enemy = pool[CRandom.GetRandom(pool.Count)];
      // Level grows with wave progress. Example: LevelMin 2, LevelMax 6, wave 3 of 5 gives 2 +
      // round(4 × 0.6) = 2 + round(2.4) = 4.
      var level = enemy.LevelMin + (int) Math.Round((enemy.LevelMax - enemy.LevelMin) * (float) _wave / Location.EnemyCount);

      CreateEnemy(Database.Enemies.GetParams(enemy.Id, level), Constants.EnemyPosition);
    }

    /// <summary>
    /// Picks an enemy the same way as CreateEnemy but spawns nothing; it advances _wave and returns
    /// that enemy's experience.
    /// </summary>
    private int CreateEmptyEnemy()
    {
      var pool = new List<LocationEnemy>();

      foreach (var i in Location.MainEnemies)
      {
        if (Location.MainEnemies.Count > 1 && _wave > 0 && _lastEnemyId == i.Id)
        {
          continue;
        }

        for (var k = 0; k < i.Chance; k++)
        {
          pool.Add(i);
        }
      }

      var enemy = pool[CRandom.GetRandom(pool.Count)];
      var level = enemy.LevelMin + (int) Math.Round((enemy.LevelMax - enemy.LevelMin) * (float) _wave / Location.EnemyCount);

      _wave++;

      return Database.Enemies.GetParams(enemy.Id, level).Exp;
    }

    private void CreateBoss()
    {
      var level = CRandom.GetRandom(Location.Boss.LevelMin, Location.Boss.LevelMax + 1);
      var boss  = Database.Enemies.GetParams(Location.Boss.Id, level);

      CreateEnemy(boss, Constants.EnemyPosition);
    }

    private void CreateChest()
    {
      var chest = Database.Enemies.GetParams("Chest", 1);

      // Chest health scales with the location's gold, with a floor of 1000: CalcGold 300 gives
      // 1200, and 200 gives 1000.
      chest.Health = Math.Max(4 * Location.CalcGold(), 1000);

      CreateEnemy(chest, Constants.EnemyPosition);
    }

    private void CreateGang(EnemyGang gang)
    {
      switch (gang.Formation)
      {
        case GangFormation.Formation2x1:

          // Levels are indexed in parallel with Enemies. In this formation the first two members
          // stand in front; gang=true keeps each spawn from advancing _wave.
          for (var k = 0; k < gang.Enemies.Count; k++)
          {
            var enemy = Database.Enemies.GetParams(gang.Enemies[k].EnemyParams.Id, gang.Levels[k]);

            CreateEnemy(enemy, Constants.EnemyPositions2x1[k], k <= 1, true);
          }

          break;

        case GangFormation.Formation3x2:

          for (var k = 0; k < gang.Enemies.Count; k++)
          {
            var enemy = Database.Enemies.GetParams(gang.Enemies[k].EnemyParams.Id, gang.Levels[k]);

            // In this formation the first three members stand in front.
            CreateEnemy(enemy, Constants.EnemyPositions3x2[k], k <= 2, true);
          }

          break;

        default: throw new NotImplementedException();
      }

      // A whole gang counts as one wave, and _lastEnemyId is left unchanged.
      _wave++;
    }

    private void CreateEnemy(EnemyParams enemyParams, Vector2 position, bool front = true, bool gang = false)
    {
      var instance = PrefabsHelper.Instantiate("Enemy", Ground);

      var enemy = instance.GetComponent<Enemy>();

      enemy.transform.localPosition = position;
      enemy.transform.localScale    = Constants.UnitScale * Vector3.one;

      enemy.Initialize(enemyParams, (int) position.y);
      enemy.Front = front;

      Enemies.Add(enemy);

      // Only single spawns advance the wave here and record their id for the next pool.
      if (!gang)
      {
        _wave++; _lastEnemyId = enemyParams.Id;
      }
    }

    public void MonsterKilled(Enemy enemy, bool critical, int overhit)
    {
      // Trial battles and this location give no rewards; the enemy is only removed so the next
      // wave can come.
      if (_trial || Location.Id == "DarkForest.5")
      {
        Enemies.Remove(enemy);
        return;
      }

      var exp = enemy.Params.Exp;

      // A critical kill replaces the base with 115% of it.
      if (critical)
      {
        exp = (int) (1.15 * enemy.Params.Exp);
      }

      // Overhit pays only when it is below half the enemy's max health. Example: base 200,
      // critical gives 230; overhit 30 on max 100 adds 45 for 275; truncation to tens gives 270.
      if (overhit < 0.5 * enemy.HealthMax)
      {
        exp += (int) (1.5 * overhit);
      }

      exp = (int) (10 * Math.Truncate(exp / 10f));

      // The counter equals EnemyCount + 1 while enemies from the boss wave are alive, so each of
      // them gives double experience.
      if (_wave == Location.EnemyCount + 1)
      {
        exp *= 2;
      }

      var position = enemy.Nodes[UIWidget.Pivot.Center];

      // The chest gives the location's gold; other enemies roll within their gold range.
      var gold = enemy.Params.Id == "Chest"?
        Location.CalcGold() : CRandom.GetRandom(enemy.Params.GoldMin, enemy.Params.GoldMax + 1);

      var drop = false;

      AddExp(exp, position);

      if (gold > 0)
      {
        CreateCoins(gold, position);

        drop = true;
      }

      foreach (var item in enemy.Params.DropItems)
      {
        // Drop chance grows with enemy level: Chance 5 at level 20 gives 0.05 + 0.05 = 0.1.
        var chance = item.Chance / 100f + enemy.Params.Level / 400f;

        if (CRandom.Chance(chance))
        {
          drop |= CreateDropItem(position, item.Item.ItemParams.Id);
        }
      }

      // Location reward
      if (_wave == Location.EnemyCount + 2)
      {
        foreach (var i in Location.RewardItems)
        {
          if (CRandom.Chance(i.Chance))
          {
            drop |= CreateDropItem(position, i.Id);
          }
        }

        if (CRandom.Chance(Location.CalcGemChance()))
        {
          drop |= CreateDropItem(position, "Gem");
        }
      }

      if (drop)
      {
        AudioPlayer.Instance.PlayEffect(AudioPlayer.Instance.DropCoins, false);
      }

      // Removed after the rewards so a following CreateNextWave sees the enemy gone.
      Enemies.Remove(enemy);
    }

    private void AddExp(int exp, Vector2 position)
    {
      // Bonuses add to the base and do not compound. Example: 240 with ExpBonus 0.5 and IncExp 10
      // gives 240 + 120 + 24 = 384 before ZeroRound(2).
      float factor = exp;

      if (AdsReward.ExpBonus > 0)
      {
        factor += exp * AdsReward.ExpBonus;
      }

      factor += exp * Hero.Params.Attributes[AttributeId.IncExp].Float / 100f;

      exp = factor.ZeroRound(2);

      // The threshold is read before adding. Only one level is gained per call, and the surplus
      // carries into the new level.
      var next = Database.Funcs.DatabaseFuncs.GetExp(Profile.Instance.Level.Int + 1);

      Profile.Instance.Exp += exp;

      Effects.Instance.CreateExpPopup(position, exp);

      if (Profile.Instance.Exp >= next)
      {
        Profile.Instance.Level++;
        // Each level grants 5 skill points.
        Profile.Instance.SkillPoints += 5;
        Profile.Instance.Exp -= next;

        HeroLevel.GetComponent<PositionSpring>().enabled = true;

        ExpProgress.Reset();

        Effects.Instance.CreateCommentPopup(Hero.Nodes[UIWidget.Pivot.Top], "Level up");

        AudioPlayer.Instance.PlayEffect(AudioPlayer.Instance.LevelUp, false);
      }

      RefreshExp();
    }
    private void CreateHero(HeroParams heroParams, Vector2 position)
    {
      var instance = PrefabsHelper.Instantiate("Hero", Ground);

      Hero = instance.GetComponent<Hero>();

      Hero.transform.localPosition = position;
      Hero.transform.localScale    = Constants.UnitScale * Vector3.one;

      // Resuming restores the health and energy captured at the start of the interrupted wave.
      if (_resume)
      {
        Hero.Initialize(heroParams, _hp, _mp, (int) position.y);
      }
      else
      {
        Hero.Initialize(heroParams, (int) position.y);
      }
    }

    private void RefreshExp(float delay = 0)
    {
      var next = Database.Funcs.DatabaseFuncs.GetExp(Profile.Instance.Level.Int + 1);

      HeroLevel.SetLocalizedText("%Hero.Level% {0}", Profile.Instance.Level.Int);
      HeroExp.SetLocalizedText("%Hero.Exp% {0}/{1}", Profile.Instance.Exp.Long, next);

      ExpProgress.Initialize(Profile.Instance.Exp.Long, next, delay);
    }

    private void RefreshPotions()
    {
      // Hides every slot first, then fills one button per potion unit in belt order, storing the
      // potion id in Params.
      foreach (var button in PotionButtons)
      {
        button.GetComponent<UITexture>().mainTexture = null;
        button.SetActive(false);
      }

      var memos = Profile.Instance.Equipped.Where(i => Items.Get(i).Type == ItemType.Potion);
      var index = 0;

      foreach (var memo in memos)
      {
        for (var k = 0; k < memo.Count; k++)
        {
          var button = PotionButtons[index++];

          button.GetComponent<UITexture>().mainTexture = Items.Get(memo.Id).Icon;

          button.Params = memo.Id;

          button.SetActive(true);
        }
      }
    }

    private void RefreshGold(bool tween = false)
    {
      var gold = Profile.Instance.Items.SingleOrDefault(i => i.Id == "Gold");

      // Shows 0 when the profile has no Gold entry; tween starts the label's spring effect.
      HeroGold.SetText(gold == null? 0 : (float) gold.Count.Long);

      if (tween)
      {
        HeroGold.GetComponent<PositionSpring>().enabled = true;
      }
    }

    private IEnumerable<TweenPanel> Panels
    {
      get
      {
        // Builds a new list on each access, in pause, complete, skill order.
        var panels = new List<TweenPanel>();

        panels.Add(PausePanel);
        panels.Add(CompletePanel);
        panels.Add(SkillPanel);

        return panels;
      }
    }

    private void InitializePanels()
    {
      foreach (var panel in Panels)
      {
        // Hides every panel with a zero duration before the skill panel is shown.
        panel.Hide(0);
      }

      SkillPanel.Show();
    }

    public void InitializeSkillPanel(HeroParams heroParams)
    {
      // Only active skills get buttons. Ranged heroes lose the melee strikes and melee heroes lose
      // the shots; entries are set to null inside the loop and removed afterwards so the indices
      // stay valid.
      var skills = Profile.Instance.Skills
        .Select(i => Skills.Get(i.Id))
        .Where(i => !i.Passive)
        .ToList();

      for (var i = 0; i < skills.Count; i++)
      {
        if (heroParams.Attributes[AttributeId.Range] > 0)
        {
          if (skills[i].Id == "PowerStrike" || skills[i].Id == "StunStrike" || skills[i].Id == "ChargedStrike")
          {
            skills[i] = null;
          }
        }
        else
        {
          if (skills[i].Id == "PowerShot" || skills[i].Id == "FrozenShot" || skills[i].Id == "StormShot")
          {
            skills[i] = null;
          }
        }
      }

      skills.RemoveAll(i => i == null);

      for (var i = 0; i < skills.Count; i++)
      {
        var instance = PrefabsHelper.Instantiate("SkillUseButton", SkillPanel.transform);

        var button = instance.GetComponent<SkillUseButton>();

        button.name = skills[i].Id;
        button.Initialize(skills[i]);

        // Buttons are centred 120 apart on a row at y -420; three skills sit at x -120, 0 and 120.
        button.transform.localPosition = new Vector2(-60 * (skills.Count - 1) + 120 * i, -420);

        _skillUseButtons.Add(button);
      }
    }

    private void ShowPanel(TweenPanel panel)
    {
      // Every panel except the requested one is hidden, so only one is visible at a time.
      foreach (var other in Panels.Where(i => i != panel))
      {
        other.Hide();
      }

      panel.Show();
    }
  }
}
