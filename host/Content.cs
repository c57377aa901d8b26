/*
 * Reads Content.json under Resources.Root once, exposes its top-level arrays, and builds the
 * game's objects from JSON by reflection. Map picks a conversion from the target type: strings,
 * numbers, booleans, enums by name, Vector2 from a two-number array, components looked up among
 * registered containers, other Unity objects loaded through Resources, generic lists item by item,
 * and any other class created and passed to Fill. Fill calls Map back for each public field. A
 * container must be registered before any JSON naming it is mapped, since the lookup is a plain
 * dictionary index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The game's content data (Resources/Content.json), mapped onto the game's serializable classes as Unity deserializes a scene
    /// </summary>
    public class Content
    {
        /// <summary>
        /// Keyed as type name, a slash and object name, e.g. "ItemParamsContainer/X"; a later
        /// Register with the same type and name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Component> _containers = new Dictionary<string, Component>();

        public Content()
        {
            Root = JsonDocument.Parse(File.ReadAllText(Path.Combine(Resources.Root, "Content.json"))).RootElement;
        }

        public JsonElement Root { get; }

        public IEnumerable<JsonElement> this[string key] => Root.GetProperty(key).EnumerateArray();

        /// <summary>
        /// A container that other data refers to by its name
        /// </summary>
        public void Register(Component container)
        {
            _containers[container.GetType().Name + "/" + container.name] = container;
        }

        /// <summary>
        /// Uses the static type T while Register uses the runtime type, so a container registered
        /// as a subclass of T is not found here.
        /// </summary>
        public T Get<T>(string name) where T : Component => (T) _containers[typeof(T).Name + "/" + name];

        public T Map<T>(JsonElement json) => (T) Map(json, typeof(T));

        public object Map(JsonElement json, Type type)
        {
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(int)) return json.GetInt32();
            if (type == typeof(float)) return json.GetSingle();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, json.GetString());
            if (type == typeof(Vector2)) return new Vector2(json[0].GetSingle(), json[1].GetSingle());
            // The JSON holds only the container's name; the key uses the requested type, which
            // must equal the registered runtime type.
            if (typeof(Component).IsAssignableFrom(type)) return _containers[type.Name + "/" + json.GetString()];
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(json.GetString(), type);

            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList) Activator.CreateInstance(type);

                foreach (var item in json.EnumerateArray())
                {
                    list.Add(Map(item, type.GetGenericArguments()[0]));
                }

                return list;
            }

            var obj = Activator.CreateInstance(type, true);

            Fill(obj, json);

            return obj;
        }

        /// <summary>
        /// Sets the fields named in the json; the other serialized lists and classes get Unity's defaults (empty, not null)
        /// </summary>
        public void Fill(object obj, JsonElement json)
        {
            foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Fill(instance, default) passes an Undefined element, so this branch is skipped
                // and only the defaulting branch below runs.
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(field.Name, out var value))
                {
                    field.SetValue(obj, Map(value, field.FieldType));
                }
                else if (field.GetValue(obj) == null && (typeof(IList).IsAssignableFrom(field.FieldType) || IsSerializable(field.FieldType)))
                {
                    var instance = Activator.CreateInstance(field.FieldType, true);

                    Fill(instance, default);
                    field.SetValue(obj, instance);
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.GetCustomAttributes(typeof(SerializableAttribute), false).Any();
        }
    }
}
