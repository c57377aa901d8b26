/*
 * Runs the new-hero screen. OnOpen dresses four preview dummies in starter gear, selects the first
 * one and plays their stand animation. Select parses the chosen hero id, shows its description and
 * disables the start button for BookWorm. StartGame creates a new profile, writes that hero's id,
 * characteristics and starting equipment, saves the profile, registers its id and opens the map.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Interface
{
	public class SelectHero : BaseInterface<SelectHero> 
	{
		public List<HeroDummy> Dummies;
		public UILabel Description;
		public GameButton StartButton;
		
		private HeroId _heroId;

		public override void OnOpen()
		{
			// Dummies needs at least four entries.
			Dummies[0].Get<SelectButton>().Select();
			Dummies[0].InitializeEquipment(new List<string> { "PeasantClothing", "JunoGloves", "FamilySword", "WoodenShield" });
			Dummies[1].InitializeEquipment(new List<string> { "PeasantClothing", "JunoGloves", "WoodcutterPoleaxe" });
			Dummies[2].InitializeEquipment(new List<string> { "HunterTunic", "JunoGloves", "HunterBow" });
			Dummies[3].InitializeEquipment(new List<string> { "Robe", "JunoGloves", "HardwoodWand" });
			
			foreach (var dummy in Dummies)
				dummy.Animation.PlayStand();
		}

		public void Select(string heroId)
		{
			// The parsed enum name builds the description key; for example, "StoneHead" gives
			// "%HeroId.StoneHead.Description%".
			_heroId = heroId.ToEnum<HeroId>();
			Description.SetLocalizedText(string.Format("%HeroId.{0}.Description%", _heroId));
			// BookWorm can be previewed, but this button cannot start it.
			StartButton.Enabled = _heroId != HeroId.BookWorm;
		}
		
		public void StartGame()
		{
			var id = ProfileManager.GetNewProfileId();
			Profile.Load(id);
			
			// Every hero gets characteristics totalling 45; StoneHead, for example, has
			// 15+10+10+5+5. An id with no case leaves the loaded profile's hero fields unchanged.
			switch (_heroId)
			{
			case HeroId.StoneHead:
				{
					Profile.Instance.HeroId = (int) _heroId;
					Profile.Instance.Characteristics = new HeroCharacteristics
					{
						Constitution = 15,
						Concentration = 10,
						Strength = 10,
						Dexterity = 5,
						Intelligence = 5
					};
					Profile.Instance.Equipped = new[] { new MemoItem("FamilySword"), new MemoItem("WoodenShield"), new MemoItem("PeasantClothing"), new MemoItem("JunoGloves") }.ToList();

					break;
				}

			case HeroId.OakStump:
				{
					Profile.Instance.HeroId = (int) _heroId;
					Profile.Instance.Characteristics = new HeroCharacteristics
					{
						Constitution = 10,
						Concentration = 10,
						Strength = 15,
						Dexterity = 5,
						Intelligence = 5
					};
					Profile.Instance.Equipped = new[] { new MemoItem("FamilyPoleaxe"), new MemoItem("PeasantClothing"), new MemoItem("JunoGloves") }.ToList();

					break;
				}

			case HeroId.HawkEye:
				{
					Profile.Instance.HeroId = (int) _heroId;
					Profile.Instance.Characteristics = new HeroCharacteristics
					{
						Constitution = 10,
						Concentration = 10,
						Strength = 5,
						Dexterity = 15,
						Intelligence = 5
					};
					Profile.Instance.Equipped = new[] { new MemoItem("FamilyBow"), new MemoItem("HunterTunic"), new MemoItem("JunoGloves") }.ToList();

					break;
				}

			case HeroId.BookWorm:
				{
					Profile.Instance.HeroId = (int) _heroId;
					Profile.Instance.Characteristics = new HeroCharacteristics
					{
						Constitution = 10,
						Concentration = 10,
						Strength = 10,
						Dexterity = 5,
						Intelligence = 10
					};
					Profile.Instance.Equipped = new[] { new MemoItem("HardwoodWand"), new MemoItem("Robe"), new MemoItem("JunoGloves") }.ToList();

					break;
				}
			}
			
			// The profile is saved before its id is added, so every registered id points to a
			// saved profile.
			Profile.Instance.Save();
			ProfileManager.AddProfileId(id);
			UI.Navigator.OpenMap();
		}
	}
}
