/*
 * Id, condition and background fields shared by Location and ShopParams, which derive from it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class LocationBase
    {
        public string Id;

        public string Condition;

        public Texture Background;

        public int BackgroundOffset;
    }
}
