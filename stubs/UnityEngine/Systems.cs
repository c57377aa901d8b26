// Stand-in for the Unity engine (UnityEngine): a plain .NET replacement so the game's scripts run without Unity; no renderer. Time, input, camera, 2D physics, assets, audio, prefs, logging and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public static class Time
{
    internal static double _time, _unscaled;
    public static float time => (float)_time;
    public static float unscaledTime => (float)_unscaled;
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float timeScale { get; set; } = 1f;

    internal static void Advance(float dt)
    {
        unscaledDeltaTime = dt;
        deltaTime = dt * timeScale;
        _time += deltaTime;
        _unscaled += dt;
    }
}

public static class Screen
{
    public static int width { get; set; } = 1600;
    public static int height { get; set; } = 1000;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}

public static class Input
{
    static Vector2 _next, _pos;
    static bool _nextPressed, _pressed, _down, _up;
    static Touch[] _touches = new Touch[0];

    public static void SetPointer(Vector2 screenPosition, bool pressed) { _next = screenPosition; _nextPressed = pressed; }

    internal static void Advance()
    {
        bool was = _pressed;
        var prev = _pos;
        (_pos, _pressed) = (_next, _nextPressed);
        _down = _pressed && !was;
        _up = was && !_pressed;
        TouchPhase? phase = _down ? TouchPhase.Began : _pressed ? (_pos != prev ? TouchPhase.Moved : TouchPhase.Stationary) : _up ? TouchPhase.Ended : null;
        _touches = phase == null ? new Touch[0] : new[] { new Touch { position = _pos, phase = phase.Value } };
    }

    /// <summary>
    /// Only button 0 is tracked and other buttons always give false, unlike Unity, which also
    /// reports the right and middle buttons.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => button == 0 && _down;
    public static bool GetMouseButton(int button) => button == 0 && _pressed;
    public static bool GetMouseButtonUp(int button) => button == 0 && _up;
    public static Vector3 mousePosition => _pos;
    /// <summary>
    /// Touches here are built from the pointer set by SetPointer, while Unity reads them from a
    /// touch screen.
    /// </summary>
    public static Touch[] touches => (Touch[])_touches.Clone();
}

public class Camera : Behaviour
{
    static readonly List<Camera> _all = new();
    public float orthographicSize = 1f;

    public Camera() { _all.Add(this); }

    /// <summary>
    /// Takes the first enabled, active camera in creation order, while Unity picks the camera
    /// tagged MainCamera.
    /// </summary>
    public static Camera main
    {
        get { _all.RemoveAll(c => c._destroyed); return _all.FirstOrDefault(c => c._go != null && c._enabled && c._go.activeInHierarchy); }
    }

    /// <summary>
    /// Treats the camera as orthographic and unrotated and always returns z 0, while Unity uses the
    /// camera's full projection and the input z.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 screen)
    {
        float k = 2f * orthographicSize / Screen.height;
        var p = transform.position;
        return new Vector3(p.x + (screen.x - Screen.width / 2f) * k, p.y + (screen.y - Screen.height / 2f) * k, 0);
    }
}

public class Collider2D : Behaviour
{
    internal static readonly List<Collider2D> _all = new();
    public Vector2 size = new(100, 100), offset;

    public Collider2D() { _all.Add(this); }

    public Bounds bounds
    {
        get
        {
            var s = transform.lossyScale;
            return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
        }
    }
}

public struct RaycastHit2D
{
    public Collider2D collider { get; internal set; }
    public static implicit operator bool(RaycastHit2D h) => h.collider != null;
}

public static class Physics2D
{
    /// <summary>
    /// The direction is ignored: this returns the first live collider whose box holds the origin,
    /// where Unity casts a ray along the direction and hits the nearest collider.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
    {
        Collider2D._all.RemoveAll(c => c._destroyed);
        return new RaycastHit2D { collider = Collider2D._all.FirstOrDefault(c => c._go != null && c._enabled && c._go.activeInHierarchy && c.bounds.Contains(origin)) };
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1f;

    public void AddForce(Vector2 force) => velocity += force * 0.02f;

    void Update()
    {
        float dt = Time.deltaTime;
        transform.position += (Vector3)(velocity * dt);
        velocity += new Vector2(0, -9.81f * gravityScale) * dt;
    }
}

public class Texture : Object
{
    public int width { get; set; } = 64;
    public int height { get; set; } = 64;
}

public class Texture2D : Texture { }

public class TextAsset : Object
{
    public string text { get; set; } = "";
}

public class AudioClip : Object
{
    public float length { get; set; } = 1f;
}

public static class Resources
{
    static readonly Dictionary<string, Object> _registry = new(), _placeholders = new();
    public static string Root { get; set; } = "Resources";

    public static void Register(string path, Object asset) => _registry[path] = asset;
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path) => Load(path, typeof(Object));

    /// <summary>
    /// Unity returns null for any missing asset, but here a missing texture or audio clip gives a
    /// cached placeholder, and text assets are read only from .json or .txt files under Root.
    /// </summary>
    public static Object Load(string path, Type type)
    {
        if (_registry.TryGetValue(path, out var o) && type.IsInstanceOfType(o) && o) return o;
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (type.IsAssignableFrom(typeof(TextAsset)))
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(Root ?? "", path + ext);
                if (File.Exists(file)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
        bool audio = type == typeof(AudioClip);
        if (!audio && type != typeof(Texture) && type != typeof(Texture2D)) return null;
        var key = (audio ? "audio:" : "texture:") + path;
        if (!_placeholders.TryGetValue(key, out var p))
            _placeholders[key] = p = audio ? new AudioClip { name = name } : new Texture2D { name = name };
        return p;
    }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    [SerializeField] float _volume = 1f;
    bool _playing;
    double _start;

    public float volume
    {
        get => _volume;
        set { var v = Mathf.Clamp01(value); if (v != _volume) EngineLog.Add($"volume {name}: {Mathf.RoundToInt(100 * v)}%"); _volume = v; }
    }
    public bool isPlaying => _playing && clip != null && (loop || Time._unscaled - _start < clip.length);

    public void Play()
    {
        _playing = true;
        _start = Time._unscaled;
        EngineLog.Add((loop ? "music: " : "sound: ") + clip?.name);
    }

    public void Stop()
    {
        if (isPlaying && loop) EngineLog.Add("music stopped");
        _playing = false;
    }

    /// <summary>
    /// volumeScale is ignored and nothing plays, only a log line is written, while Unity plays the
    /// clip at that scale.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => EngineLog.Add("sound: " + clip?.name);
}

public class ParticleSystem : Component { }

public static class PlayerPrefs
{
    sealed class Store
    {
        public Dictionary<string, int> Ints { get; set; } = new();
        public Dictionary<string, string> Strings { get; set; } = new();
    }

    static Store _store;
    static string _folder = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tapheroes");

    public static string Folder { get => _folder; set { _folder = value; _store = null; } }
    static string FilePath => Path.Combine(Folder, "PlayerPrefs.json");
    static Store Current => _store ??= Read();

    static Store Read()
    {
        try
        {
            if (!File.Exists(FilePath)) return new Store();
            var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
            s.Ints ??= new(); s.Strings ??= new();
            return s;
        }
        catch (JsonException) { return new Store(); }
    }

    public static void Save()
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(Current, new JsonSerializerOptions { WriteIndented = true }));
    }

    static void Clear(string key) { Current.Ints.Remove(key); Current.Strings.Remove(key); }

    public static int GetInt(string key, int defaultValue = 0) => Current.Ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Current.Strings.TryGetValue(key, out var v) ? v : defaultValue;
    public static void SetInt(string key, int value) { Clear(key); Current.Ints[key] = value; }
    public static void SetString(string key, string value) { Clear(key); Current.Strings[key] = value; }
    public static bool HasKey(string key) => Current.Ints.ContainsKey(key) || Current.Strings.ContainsKey(key);
}

public static class Application
{
    public static bool QuitRequested { get; set; }

    public static void Quit()
    {
        PlayerPrefs.Save();
        EngineLog.Add("quit");
        QuitRequested = true;
    }

    public static void OpenURL(string url) => EngineLog.Add("url: " + url);
}

public static class Debug
{
    public static void Log(object message) => EngineLog.Add("log: " + message);
}

public static class EngineLog
{
    public static List<string> Lines { get; } = new();
    public static void Add(string line) => Lines.Add(line);
    public static List<string> Take() { var l = new List<string>(Lines); Lines.Clear(); return l; }
}

[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
