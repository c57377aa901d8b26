/*
 * Holds five hero characteristics as ProtectedValue numbers that start at 0, and converts them to
 * and from a JSON object keyed by the field names. Profile stores this object under its
 * Characteristics key.
 */
using Assets.Scripts.Common;
using SimpleJSON;

namespace Assets.Scripts.Data
{
    public class HeroCharacteristics
    {
        public ProtectedValue Constitution = 0;

        public ProtectedValue Concentration = 0;

        public ProtectedValue Strength = 0;

        public ProtectedValue Dexterity = 0;

        public ProtectedValue Intelligence = 0;

        public JSONNode ToJson()
        {
            var json = new JSONClass();

            json.Add("Constitution", Constitution.ToJson());
            json.Add("Concentration", Concentration.ToJson());
            json.Add("Strength", Strength.ToJson());
            json.Add("Dexterity", Dexterity.ToJson());
            json.Add("Intelligence", Intelligence.ToJson());

            return json;
        }

        /// <summary>
        /// Reads back the five keys that ToJson writes, so the key strings in both methods must
        /// stay identical for a save to round-trip.
        /// </summary>
        public static HeroCharacteristics FromJson(JSONNode json)
        {
            return new HeroCharacteristics
            {
                Constitution = ProtectedValue.FromJson(json["Constitution"]),
                Concentration = ProtectedValue.FromJson(json["Concentration"]),
                Strength = ProtectedValue.FromJson(json["Strength"]),
                Dexterity = ProtectedValue.FromJson(json["Dexterity"]),
                Intelligence = ProtectedValue.FromJson(json["Intelligence"])
            };
        }
    }
}
