// Stand-in for SimpleJSON (a small JSON library for Unity): JSON nodes, compact text output and parsing (via System.Text.Json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON;

public abstract class JSONNode
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public virtual JSONNode this[string key] { get => null; set { } }
    public virtual JSONNode this[int index] { get => null; set { } }
    public virtual void Add(JSONNode item) => Add(null, item);
    public virtual void Add(string key, JSONNode item) { }
    public virtual int Count => 0;
    public virtual IEnumerable<JSONNode> Childs => Enumerable.Empty<JSONNode>();
    public virtual string Value { get => ""; set { } }

    public int AsInt => int.TryParse(Value, NumberStyles.Integer, Inv, out var i) ? i : (int)AsDouble;
    public double AsDouble => double.TryParse(Value, NumberStyles.Float, Inv, out var d) ? d : 0;
    public JSONClass AsObject => this as JSONClass;

    public static implicit operator JSONNode(string s) => s == null ? null : new JSONData(s);
    public static implicit operator string(JSONNode n) => n?.Value;
    public static implicit operator JSONNode(double v) => new JSONData(v);

    internal static string Text(JSONNode n) => n == null ? "null" : n.ToString();

    internal static string Quote(string s)
    {
        var sb = new StringBuilder("\"");
        foreach (var c in s)
            sb.Append(c switch
            {
                '"' => "\\\"", '\\' => "\\\\", '\n' => "\\n", '\r' => "\\r", '\t' => "\\t", '\b' => "\\b", '\f' => "\\f",
                < ' ' => "\\u" + ((int)c).ToString("x4"),
                _ => c.ToString()
            });
        return sb.Append('"').ToString();
    }
}

public class JSONData : JSONNode
{
    string _value;
    bool _raw;

    public JSONData(string value) { _value = value; }
    public JSONData(double value) : this(value.ToString("R", CultureInfo.InvariantCulture), true) { }
    internal JSONData(string value, bool raw) { _value = value; _raw = raw; }

    public override string Value { get => _value; set { _value = value; _raw = false; } }
    /// <summary>
    /// Numbers and raw parsed values are written unquoted here, whereas SimpleJSON's JSONData
    /// quotes every value on output.
    /// </summary>
    public override string ToString() => _value == null ? "null" : _raw ? _value : Quote(_value);
}

public class JSONClass : JSONNode
{
    readonly List<string> _keys = new();
    readonly Dictionary<string, JSONNode> _map = new();

    /// <summary>
    /// A missing key gives plain null in this stub, so calling Childs on the result throws.
    /// SimpleJSON instead returns a lazy-creator node that compares equal to null and has no
    /// children.
    /// </summary>
    public override JSONNode this[string key] { get => _map.TryGetValue(key, out var n) ? n : null; set => Add(key, value); }
    public override JSONNode this[int index]
    {
        get => index >= 0 && index < _keys.Count ? _map[_keys[index]] : null;
        set { if (index >= 0 && index < _keys.Count) _map[_keys[index]] = value; }
    }

    public override void Add(string key, JSONNode item)
    {
        key ??= Guid.NewGuid().ToString();
        if (!_map.ContainsKey(key)) _keys.Add(key);
        _map[key] = item;
    }

    public override int Count => _keys.Count;
    public override IEnumerable<JSONNode> Childs => _keys.Select(k => _map[k]);
    public IEnumerable<string> Keys => _keys;
    public override string ToString() => "{" + string.Join(",", _keys.Select(k => Quote(k) + ":" + Text(_map[k]))) + "}";
}

public class JSONArray : JSONNode
{
    readonly List<JSONNode> _items = new();

    public override JSONNode this[int index]
    {
        get => index >= 0 && index < _items.Count ? _items[index] : null;
        set { if (index >= 0 && index < _items.Count) _items[index] = value; else _items.Add(value); }
    }

    public override void Add(string key, JSONNode item) => _items.Add(item);
    public override int Count => _items.Count;
    public override IEnumerable<JSONNode> Childs => _items;
    public override string ToString() => "[" + string.Join(",", _items.Select(Text)) + "]";
}

public static class JSON
{
    public static JSONNode Parse(string text)
    {
        using var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        return Convert(doc.RootElement);
    }

    static JSONNode Convert(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var o = new JSONClass();
                foreach (var p in e.EnumerateObject()) o.Add(p.Name, Convert(p.Value));
                return o;
            case JsonValueKind.Array:
                var a = new JSONArray();
                foreach (var i in e.EnumerateArray()) a.Add(Convert(i));
                return a;
            case JsonValueKind.String: return new JSONData(e.GetString());
            case JsonValueKind.Null: return new JSONData(null, true);
            default: return new JSONData(e.GetRawText(), true);
        }
    }
}
