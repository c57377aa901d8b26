/*
 * Drives the zone map screen. Start gathers the location, shop and next-zone buttons under the
 * panel into lookups and links their path nodes. OnOpen then enables each button from the
 * profile's cleared locations, restores the last zone and selection, and only afterwards turns
 * tweens on. SelectLocation and SelectShop store the choice both in the profile and in _selection,
 * which EnterLocation later sends to battle loading or a shop. The ads button refreshes itself
 * through TaskScheduler under this interface's Id until OnClose kills those tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Interface
{
	public class Map : BaseInterface<Map> 
	{
		public static readonly Color LocationTextColor = ColorHelper.GetColor(255, 180, 0);
		public static readonly Color LocationTextColorInactive = ColorHelper.GetColor(180, 180, 180);
		/// <summary>
		/// Has zero alpha; PaintText subtracts it from a label's text color to get that label's
		/// effect color.
		/// </summary>
		public static readonly Color LocationTextColorDelta = ColorHelper.GetColor(120, 120, 120, 0);
		
		public UILabel ZoneName;
		public Paging Paging;
		public UITexture Background;

		public List<Texture> Backgrounds;
		public GameButton GameShopButton;
		public GameButton AdsButton;
		
		private LocationBase _selection;
		private Dictionary<string, LocationButton> _locationButtons;
		private Dictionary<string, ShopButton> _shopButtons;
		private List<NextZoneButton> _nextZoneButtons;
		
		public void Start()
		{
			// Inactive children are included, so buttons in hidden zones are registered too.
			// ToDictionary throws on a repeated key, so location ids must be unique, and so must
			// shop ids.
			_locationButtons = Panel.GetComponentsInChildren<LocationButton>(true).Where(i => i.Location != null).ToDictionary(i => i.Location.Id, i => i);
			_shopButtons = Panel.GetComponentsInChildren<ShopButton>(true).ToDictionary(i => i.ShopParams.Id, i => i);
			_nextZoneButtons = Panel.GetComponentsInChildren<NextZoneButton>(true).ToList();
			// Must run after the dictionaries are filled, because it looks buttons up in them.
			DrawPathes();
		}
		
		// Methods
		
		public override void OnOpen()
		{
			List<ProtectedValue> clearedLocations = Profile.Instance.ClearedLocations;
		    foreach (var button in _locationButtons.Values)
			{
				var location = button.Location;
				
				// Tween times are zero while states and the restored selection are applied, so
				// these changes are not animated; they are set to 0.2 once the selection is
				// restored.
				button.TweenTimeDown = button.TweenTimeUp = 0;
				// A location opens when it has no condition, is cleared itself, or its
				// prerequisite location (Condition) is cleared.
				button.Enabled = string.IsNullOrEmpty(location.Condition) || clearedLocations.Contains(location.Id) || clearedLocations.Contains(location.Condition);
				PaintText(button.Text, button.Enabled);
			}
			
			foreach (var button in _shopButtons.Values)
			{
				var shop = button.ShopParams;

				button.TweenTimeDown = button.TweenTimeUp = 0;
				// Shops have no self-cleared case, only the condition check.
				button.Enabled = string.IsNullOrEmpty(shop.Condition) || clearedLocations.Contains(shop.Condition);

				var text = button.GetComponentsInChildren<UILabel>(true)[0];
				text.color = button.Enabled ? LocationTextColor : LocationTextColorInactive;
				text.effectColor = text.color - LocationTextColorDelta;

				PaintText(button.Text, button.Enabled);
			}
			
			ShowZone(Profile.Instance.LastZone.Int, 0);

			// LastLocation must be a key in one of the two dictionaries; otherwise the shop lookup
			// throws KeyNotFoundException.
			if (_locationButtons.ContainsKey(Profile.Instance.LastLocation.String))
				_locationButtons[Profile.Instance.LastLocation.String].Select();
			else
				_shopButtons[Profile.Instance.LastLocation.String].Select();
			
			// Enable tween
			foreach (var button in _locationButtons.Values)
				button.TweenTimeDown = button.TweenTimeUp = 0.2f;
			
			foreach (var button in _shopButtons.Values)
				button.TweenTimeDown = button.TweenTimeUp = 0.2f;
			
			// Next Zone Buttons
			foreach (var button in _nextZoneButtons)
			{
				// A next-zone button opens once the location named in its Params is cleared.
				button.Enabled = clearedLocations.Contains(button.Params);
				PaintText(button.Text, button.Enabled);
			}
			
			// Game Shop
			GameShopButton.Enabled = Profile.Instance.ClearedLocations.Contains("Village.2");
			
			// Starts the self-rescheduling refresh loop.
			UpdateAdsButton();
			Profile.Instance.Save();
		}

		public override void OnClose()
		{
			// Removes every task scheduled under this Id, ending the UpdateAdsButton loop.
			TaskScheduler.Kill(Id);
		}
		
		public void PreviousZone()
		{
			ShowZone(Paging.Index - 1, -1);
		}
		
		public void NextZone(string condition)
		{
			ShowZone(Paging.Index + 1, -1);
		}
		
		/// <summary>
		/// The label and background read Paging.Index after ShowPage, so they follow whatever page
		/// Paging ends on. Backgrounds needs one texture per zone index.
		/// </summary>
		private void ShowZone(int index, float delay = -1)
		{
			Paging.ShowPage(index, delay);
			
			ZoneName.SetLocalizedText(string.Format("%Tips.Zones.{0}.Name%", Paging.Index));
			Background.mainTexture = Backgrounds[Paging.Index];
		}
		
		public void SelectLocation(Location location)
		{
			// Stored so that the next OnOpen restores this zone and selection.
			Profile.Instance.LastZone = Paging.Index;
			Profile.Instance.LastLocation = location.Id;
			
			_selection = location;
		}
		
		public void SelectShop(ShopParams shop)
		{
			Profile.Instance.LastZone = Paging.Index;
			Profile.Instance.LastLocation = shop.Id;
			
			_selection = shop;
		}
		
		public void EnterLocation()
		{
			// Only Location and ShopParams are handled; any other selection, or none, does
			// nothing.
			var location = _selection as Location;
			var shop = _selection as ShopParams;
			
			if (location != null)
			{
				UI.Battle.Initialize(location);
				UI.Navigator.OpenLoading();
			}
			else if (shop != null)
			{
				UI.Shop.Initialize(shop);
				UI.Navigator.OpenShop();
			}
		}

		public void OpenGameShop()
		{
			ShopButton shop;

			// Tiers are checked from the latest to the earliest, so the highest one cleared wins.
			// For example, a profile that cleared Village.2 and RoyalForest.3 gets HunterShop.
			// Single throws unless exactly one shop has the id.
			if (Profile.Instance.ClearedLocations.Contains("DarkForest.1"))
				shop = _shopButtons.Values.Single(i => i.ShopParams.Id == "KoboldShop");
			else if (Profile.Instance.ClearedLocations.Contains("RoyalForest.3"))
				shop = _shopButtons.Values.Single(i => i.ShopParams.Id == "HunterShop");
			else if (Profile.Instance.ClearedLocations.Contains("Village.2"))
				shop = _shopButtons.Values.Single(i => i.ShopParams.Id == "VillageShop");
			else
				return;
			
			UI.Shop.Initialize(shop.ShopParams);
			UI.Navigator.OpenShop();
		}
		
		// Util methods
		
		private void DrawPathes()
		{
			// Everything starts disabled here; OnOpen later sets the real states.
			foreach (var button in _locationButtons.Values)
				button.Enabled = false;
				
			// Links each conditioned location's PathNode back to its prerequisite's button, unless
			// From is already set. The Condition must match exactly one location id.
			for (var i = 0; i < _locationButtons.Count; i++)
			{
				var button = _locationButtons.Values.ElementAt(i);
				
				if (string.IsNullOrEmpty(button.Location.Condition)) continue;
				
				var node = button.GetComponent<PathNode>();
				
				if (node.From != null) continue;
				
				node.From = _locationButtons.Values.Single(j => j.Location.Id == button.Location.Condition).transform;
			}
			
			for (var i = 0; i < _shopButtons.Count; i++)
			{
				// Every shop button needs a PathNode and a Condition naming exactly one location.
				var button = _shopButtons.Values.ElementAt(i);
				var node = button.GetComponent<PathNode>();
				
				node.From = _locationButtons.Values.Single(j => j.Location.Id == button.ShopParams.Condition).transform;
			}
			
			// Only active nodes that have a source are initialized.
			foreach (var node in Panel.GetComponentsInChildren<PathNode>(true).Where(i => i.gameObject.activeSelf && i.From != null))
				node.Initialize();
		}

		private static void PaintText(UILabel text, bool active)
		{
			text.color = active ? LocationTextColor : LocationTextColorInactive;
			text.effectColor = text.color - LocationTextColorDelta;
		}

		private void UpdateAdsButton()
		{
			// After the timeout the button depends on ad readiness; before it, the button stays
			// disabled and shows the countdown.
			if (DateTime.UtcNow - Profile.Instance.AdsTime.DateTime > Constants.AdsTimeout)
			{
				AdsButton.Enabled = Advertisement.IsReady();
				AdsButton.Text.SetLocalizedText("%Ads.GetBonus%");
			}
			else
			{
				AdsButton.Enabled = false;
				AdsButton.Text.SetLocalizedText("%Ads.Wait%", GetAdsTimer());
			}
			
			// Schedules itself again with 1 as the time argument, so it keeps running until
			// OnClose.
			TaskScheduler.CreateTask(UpdateAdsButton, Id, 1);
		}
		
		private static string GetAdsTimer()
		{
			// Remaining wait is AdsTime plus AdsTimeout minus now. Only Minutes and Seconds are
			// formatted, so hours are dropped; 4 min 7 s gives "04:07". Returns null once the wait
			// has passed.
			var timer = Profile.Instance.AdsTime.DateTime + Constants.AdsTimeout - DateTime.UtcNow;
			
			if (timer.TotalSeconds <= 0)
				return null;
			
			return string.Format("{0:D2}:{1:D2}", timer.Minutes, timer.Seconds);
		}
	}
}
