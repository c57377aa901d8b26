/*
 * Switches between screens behind a blackout fade. Open starts the blackout and schedules the
 * screen's Open, followed by Blackout.Close, after Blackout.Delay. CloseIfOpened schedules a
 * screen's Close with the same delay, so the old screen is hidden while the view is dark. Back
 * walks the screen hierarchy: from the menu it saves and quits, from top-level screens it returns
 * to the menu, and from screens opened off the map it returns to the map.
 */
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Interface;
using UnityEngine;

namespace Assets.Scripts
{
	public class Navigator : SingleScript<Navigator>
	{
		public Blackout Blackout;

		public void Back()
		{
			// The time scale is reset before anything else, so it returns to 1 even when the press
			// is ignored.
			Time.timeScale = 1;
			// A press is ignored while the blackout fade is still running, so two transitions do
			// not overlap.
			if (Blackout.Panel.GetComponent<TweenAlpha>().enabled)
				return;

			if (UI.Menu.Opened)
			{
				Profile.Instance?.Save();
				Application.Quit();
			}
			else if (UI.Map.Opened || UI.SelectHero.Opened || UI.LoadHero.Opened || UI.Settings.Opened)
				OpenMenu();
			else if (UI.Battle.Opened || UI.Shop.Opened || UI.Characteristics.Opened || UI.SkillTree.Opened || UI.Inventory.Opened)
				OpenMap();
		}

		public void OpenMenu()
		{
			CloseIfOpened(UI.Map);
			CloseIfOpened(UI.SelectHero);
			CloseIfOpened(UI.LoadHero);
			CloseIfOpened(UI.Settings);
			Open(UI.Menu);
		}

		public void OpenSelectHero()
		{
			CloseIfOpened(UI.Menu);
			Open(UI.SelectHero);
		}

		public void OpenLoadHero()
		{
			CloseIfOpened(UI.Menu);
			Open(UI.LoadHero);
		}

		public void OpenMap()
		{
			CloseIfOpened(UI.Menu);
			CloseIfOpened(UI.SelectHero);
			CloseIfOpened(UI.LoadHero);
			CloseIfOpened(UI.Battle);
			CloseIfOpened(UI.Shop);
			CloseIfOpened(UI.Characteristics);
			CloseIfOpened(UI.SkillTree);
			CloseIfOpened(UI.Inventory);
			// Besides closing every screen that can be opened from the map, this also closes the
			// ads reward screen.
			CloseIfOpened(UI.AdsReward);
			Open(UI.Map);
		}

		public void OpenSettings()
		{
			CloseIfOpened(UI.Menu);
			Open(UI.Settings);
		}

		public void OpenBattle()
		{
			CloseIfOpened(UI.Loading);
			Open(UI.Battle);
		}

		public void OpenCharacteristics()
		{
			CloseIfOpened(UI.Map);
			Open(UI.Characteristics);
		}

		public void OpenSkillTree()
		{
			CloseIfOpened(UI.Map);
			Open(UI.SkillTree);
		}

		public void OpenInventory()
		{
			CloseIfOpened(UI.Map);
			Open(UI.Inventory);
		}

		public void OpenShop()
		{
			CloseIfOpened(UI.Map);
			Open(UI.Shop);
		}

		public void OpenLoading()
		{
			CloseIfOpened(UI.Map);
			CloseIfOpened(UI.SkillTree);
			Open(UI.Loading);
		}

		public void OpenDialog()
		{
			CloseIfOpened(UI.Battle);
			UI.Dialog.Initialize(UI.Battle.Location.Dialog);
			Open(UI.Dialog);
		}

		public void OpenAds()
		{
			CloseIfOpened(UI.Map);
			// The blackout is opened here without Open<T>, and OpenAdsReward is the method that
			// closes it again.
			Blackout.Open();
			TaskScheduler.CreateTask(UI.AdsReward.ShowAds, Id, Blackout.Delay);
		}

		public void OpenAdsReward()
		{
			UI.AdsReward.Open();
			Blackout.Close();
		}

		public void CloseDialog()
		{
			CloseIfOpened(UI.Dialog);
			// When the dialog is not pre-boss and the location has no chest, the battle is
			// completed and the player goes back to the map. Otherwise the battle is reinitialized
			// at the same location.
			if (!UI.Battle.Location.Dialog.PreBoss && UI.Battle.Location.NoChest)
			{
				UI.Battle.CompleteBattle(true, true);
				Open(UI.Map);
			}
			else
			{
				UI.Battle.Initialize(UI.Battle.Location, true, false);
				Open(UI.Battle);
			}
		}

		private void Open<T>(BaseInterface<T> screen) where T : Script
		{
			Blackout.Open();
			// Each scheduled task is tagged with this navigator's Id.
			TaskScheduler.CreateTask(screen.Open, Id, Blackout.Delay, Blackout.Close);
		}

		private void CloseIfOpened<T>(BaseInterface<T> screen) where T : Script
		{
			// Screens that are not open are skipped, so no Close is scheduled for them.
			if (screen.Opened)
				TaskScheduler.CreateTask(screen.Close, Id, Blackout.Delay);
		}
	}
}
