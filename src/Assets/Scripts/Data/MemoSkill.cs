/*
 * Stores a skill id with its level, and converts it to and from a SimpleJSON object with the keys
 * Id and Level.
 */
using System;
using Assets.Scripts.Common;
using SimpleJSON;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class MemoSkill
    {
        public string Id;

        public ProtectedValue Level = 0;

        /// <summary>
        /// Lets FromJson create an empty instance before filling both fields.
        /// </summary>
        private MemoSkill()
        {
        }

        public MemoSkill(string id, long level)
        {
            this.Id = id;
            this.Level = level;
        }

        public JSONNode ToJson()
        {
            JSONClass json = new JSONClass();
            json.Add("Id", this.Id);
            json.Add("Level", this.Level.ToJson());
            return json;
        }

        /// <summary>
        /// Expects the Id and Level keys that ToJson writes.
        /// </summary>
        public static MemoSkill FromJson(JSONNode json)
        {
            return new MemoSkill
            {
                Id = json["Id"],
                Level = ProtectedValue.FromJson(json["Level"])
            };
        }
    }
}
