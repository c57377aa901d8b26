/*
 * Component pairing a list of item tags with common animation settings.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Data
{
    public class AnimationParamsContainer : Script
    {
        public List<ItemTag> Tags;

        public AnimationParamsCommon Params;
    }
}
