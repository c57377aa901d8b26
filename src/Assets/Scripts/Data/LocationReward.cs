/*
 * Pairs an item container with a chance; Id is the container's object name, which
 * Location.RewardToString uses for the item lookup.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.Behaviour;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class LocationReward
    {
        public ItemParamsContainer Container;

        public int Chance;

        public string Id
        {
            get
            {
                return this.Container.name;
            }
        }
    }
}
