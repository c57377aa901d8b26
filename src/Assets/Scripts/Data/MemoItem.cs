/*
 * Stores an item id with its mod and count, and converts it to and from a SimpleJSON object whose
 * keys are Id, Mod and Count.
 */
using System;
using Assets.Scripts.Common;
using SimpleJSON;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class MemoItem
    {
        public string Id;

        public ProtectedValue Mod = 0;

        public ProtectedValue Count = 0;

        /// <summary>
        /// Lets FromJson create an empty instance and then fill every field itself.
        /// </summary>
        private MemoItem()
        {
        }

        /// <summary>
        /// A bare id means one item with mod 0.
        /// </summary>
        public MemoItem(string id)
        {
            this.Id = id;
            this.Count = 1;
        }

        public MemoItem(string id, long count)
        {
            this.Id = id;
            this.Count = count;
        }

        public MemoItem(string id, int mod, long count)
        {
            this.Id = id;
            this.Mod = mod;
            this.Count = count;
        }

        public JSONNode ToJson()
        {
            JSONClass json = new JSONClass();
            json.Add("Id", this.Id);
            json.Add("Mod", this.Mod.ToJson());
            json.Add("Count", this.Count.ToJson());
            return json;
        }

        /// <summary>
        /// Reads the same three keys that ToJson writes.
        /// </summary>
        public static MemoItem FromJson(JSONNode json)
        {
            return new MemoItem
            {
                Id = json["Id"],
                Mod = ProtectedValue.FromJson(json["Mod"]),
                Count = ProtectedValue.FromJson(json["Count"])
            };
        }
    }
}
