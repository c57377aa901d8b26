/*
 * A loading screen shown before a battle. It shows a tip, then preloads the location's animations
 * and pooled prefabs one step at a time while a progress bar fills. At the end it reveals a start
 * button that opens the battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Animations;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Interface
{
  public class Loading: BaseInterface<Loading>
  {
    public UILabel TipName, Text;
    public ProgressBar Progress;
    public GameButton StartButton;
    public Transform InstanceCache;

    private const float Timeout = 0.25f;

    public override void OnOpen()
    {
      var tips = new List<string>
      {
        string.Format("%Tips.Zones.{0}.{1}%", UI.Map.Paging.Index, "{0}"),
        "%Tips.Weapons.{0}%",
        "%Tips.Melee.{0}%",
        "%Tips.Leveling.{0}%",
        "%Tips.Profession.{0}%",
        "%Tips.Ads.{0}%",
        "%Tips.Shopping.{0}%"
      };

      // Locations whose Id ends in .1 always show the zone tip. Any other location takes the index
      // returned by CRandom.GetRandom(tips.Count).
      var index = UI.Battle.Location.Id.EndsWith(".1") ? 0 : CRandom.GetRandom(tips.Count);
      
      TipName.SetLocalizedText(string.Format(tips[index], "Name"));
      Text.SetLocalizedText(string.Format(tips[index], "Description"));

      Progress.SetActive(true);
      StartButton.SetActive(false);
      
      Progress.Reset();
      
      PreloadTextures();

      SingleScript<AudioPlayer>.Instance.StopMusic();
    }

    public void StartGame()
    {
      UI.Navigator.OpenBattle();
    }
    
    private void PreloadTextures()
    {
      var paths = new List<string> {};
      // Union drops dialog characters already among the main enemies. Boss and gang enemies are
      // appended as they are, and Distinct on the paths removes the repeats later.
      var enemies = UI.Battle.Location.MainEnemies.Select(i => i.Enemy).Union(UI.Battle.Location.Dialog.Characters).ToList();

      if (UI.Battle.Location.Boss.Enemy != null)
      {
          enemies.Add(UI.Battle.Location.Boss.Enemy);
      }
      
      foreach (var gang in UI.Battle.Location.EnemyGangs)
      {
          foreach (var enemy in gang.Enemies)
          {
              enemies.Add(enemy);
          }
      }

      paths.AddRange(enemies.Select(i => i.EnemyParams.AnimationParams.Path));
      paths.AddRange(Profile.Instance.Skills.Where(i => !Skills.Get(i.Id).Passive).Select(skill => Effects.GetSkillAnimation(skill.Id)));
      paths = paths.Distinct().ToList();
      
      // Only one of the two attack effects is loaded, chosen by whether any equipped item is
      // tagged Bow.
      if (Profile.Instance.Equipped.Any(i => Items.Get(i).Tags.Contains(ItemTag.Bow)))
      {
        paths.Add("Animation/Effects/Shot/");
      }
      else
      {
        paths.Add("Animation/Effects/MeleeHit/");
      }
      
      var actions = new List<Action>();
      
      foreach (var path in paths)
      {
        actions.Add(() => MapleAnimationLoader.Load(path));
      }
      
      actions.Add(() => PrefabsHelper.CacheInstances("Enemy", InstanceCache, UI.Battle.Location.EnemyCount + 10));
      actions.Add(() => PrefabsHelper.CacheInstances("Effects/MapleAnimationEffect", InstanceCache, 1000));
      actions.Add(() => PrefabsHelper.CacheInstances("Popups/Hit", InstanceCache, 1000));
      actions.Add(UI.Battle.Preload);

      // The caches are cleared right away, while the loading actions start only after the first
      // task's 1 s delay.
      MapleAnimationLoader.ClearCache();
      PrefabsHelper.ClearCache();
      
      TaskScheduler.CreateTask(() => Prepare(actions, 0), Id, 1f);
    }
    
    private void Prepare(IList<Action> actions, int index)
    {
      // Each scheduled task runs one action, Timeout seconds apart. Nine actions finish about 1 +
      // 8 × 0.25 = 3 s after PreloadTextures; the bar then hides 1 s later and the start button
      // shows at 1.25 s.
      actions[index]();
      Progress.Initialize(index + 1, actions.Count, Timeout);

        if (index < actions.Count - 1)
        {
            TaskScheduler.CreateTask(() => Prepare(actions, index + 1), Id, Timeout);
        }
        else
        {
            TaskScheduler.CreateTask(() => Progress.SetActive(false), Id, 1f);
            TaskScheduler.CreateTask(() => StartButton.SetActive(true), Id, 1.25f);
        }
    }
  }
}
