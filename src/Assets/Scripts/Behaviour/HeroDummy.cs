/*
 * Shows the player's hero as a static figure. Initialize builds the body, dresses it with the ids
 * of the profile's equipped items, plays the stand pose and then calls SaveNodes. Update is empty.
 */
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;

namespace Assets.Scripts.Behaviour
{
	public class HeroDummy : Hero
	{
		#region Public Methods and Operators

		public void Initialize()
		{
			InitializeBody();
			InitializeEquipment(Profile.Instance.Equipped.Select(i => i.Id), 0);

			Animation.PlayStand();
			SaveNodes();
		}

		public void Update()
		{
		}

		#endregion

		#region Methods

		protected override void InitializeAnimation(ItemParams weapon)
		{
			Animation.Initialize(Database.HumanAnimations.GetDummy(weapon == null ? null : weapon.Tags));
		}

		#endregion
	}
}
