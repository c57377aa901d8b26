/*
 * Provides static shortcuts to each screen object, resolved once by the static field initializers
 * when the UI class is first used. Most screens come from SingleScript instances. Shop and
 * Inventory are located with FindObjectOfType, which returns null if no such object exists at that
 * moment, and each field keeps its first value.
 */
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;

namespace Assets.Scripts.Interface
{
	public class UI
	{
		public static Navigator Navigator = SingleScript<Navigator>.Instance;
		public static Menu Menu = SingleScript<Menu>.Instance;
		public static Map Map = SingleScript<Map>.Instance;
		public static Battle Battle = SingleScript<Battle>.Instance;
		public static Characteristics Characteristics = SingleScript<Characteristics>.Instance;
		public static Shop Shop = UnityEngine.Object.FindObjectOfType<Shop>();
		public static Inventory Inventory = UnityEngine.Object.FindObjectOfType<Inventory>();
		public static Pentagram Pentagram = SingleScript<Pentagram>.Instance;
		public static SkillTree SkillTree = SingleScript<SkillTree>.Instance;
		public static SelectHero SelectHero = SingleScript<SelectHero>.Instance;
		public static Loading Loading = SingleScript<Loading>.Instance;
		public static Dialog Dialog = SingleScript<Dialog>.Instance;
		public static AdsReward AdsReward = SingleScript<AdsReward>.Instance;
		public static Settings Settings = SingleScript<Settings>.Instance;
		public static LoadHero LoadHero = SingleScript<LoadHero>.Instance;
	}
}
