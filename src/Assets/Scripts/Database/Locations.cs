/*
 * Looks up a location by scanning the LocationButtons under the main camera, inactive ones
 * included; Single throws unless exactly one matches the id.
 */
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Database
{
    public static class Locations
    {
        public static Location Get(string id)
        {
            return Camera.main.GetComponentsInChildren<LocationButton>(true).Single(i => i.Location.Id == id).Location;
        }
    }
}
