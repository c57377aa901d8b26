/*
 * Handles the main menu buttons, each of which opens another screen. ContinueGame picks its
 * destination from how many profiles are saved. Simulate loads a fixed profile id, gives it
 * StoneHead's stats and gear, runs Simulator over a list of locations, logs the tap count and
 * opens the map.
 */
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Interface
{
	public class Menu : BaseInterface<Menu>
	{
		public void ContinueGame()
		{
			var saves = ProfileManager.GetProfileIds();
			
			// With no saves it goes to hero creation, with one save it loads straight into the
			// map, and with more it lets the player pick.
			switch (saves.Count)
			{
			case 0:
				UI.Navigator.OpenSelectHero();
				break;
				
			case 1:
				Profile.Load(saves[0]);
				UI.Navigator.OpenMap();
				break;
				
			default:
				UI.LoadHero.Initialize(saves);
				UI.Navigator.OpenLoadHero();
				break;
			}
		}
		
		public void StartNewGame()
		{
			UI.Navigator.OpenSelectHero();
		}
		
		public void OpenSettings()
		{
			UI.Navigator.OpenSettings();
		}
		
		// Util
		
		public void Simulate()
		{
			// Uses the fixed id 9990 and never calls ProfileManager.AddProfileId.
			Profile.Load(9990);
			
			Profile.Instance.HeroId = (int) HeroId.StoneHead;
			Profile.Instance.Characteristics = new HeroCharacteristics
			{
				Constitution = 15,
				Concentration = 10,
				Strength = 10,
				Dexterity = 5,
				Intelligence = 5
			};
			
			Profile.Instance.Equipped = new[] { new MemoItem("FamilySword"), new MemoItem("PeasantClothing"), new MemoItem("JunoGloves") }.ToList();
			
			// Locations run in zone order; Simulator.Taps is logged once all the runs finish.
			Simulator.Simulate("Village.1");
			Simulator.Simulate("Village.2");
			Simulator.Simulate("Village.3");
			
			Simulator.Simulate("RoyalForest.1");
			Simulator.Simulate("RoyalForest.2");
			Simulator.Simulate("RoyalForest.3");
			Simulator.Simulate("RoyalForest.4");
			Simulator.Simulate("RoyalForest.5");
			Simulator.Simulate("RoyalForest.6");
			
			Simulator.Simulate("Swamp.1");
			Simulator.Simulate("Swamp.2");
			Simulator.Simulate("Swamp.3");
			Simulator.Simulate("Swamp.4");
			Simulator.Simulate("Swamp.5");
			
			Debug.Log("Taps=" + Simulator.Taps);
			
			UI.Navigator.OpenMap();
		}
	}
}
