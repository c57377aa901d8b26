// Stand-in for the Unity engine (UnityEngine): a plain .NET replacement so the game's scripts run without Unity; no renderer. Objects, components, transforms and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    static int _lastId;
    readonly int _id = ++_lastId;
    string _name = "";
    internal bool _destroyed, _dying;

    public virtual string name { get => _name; set => _name = value; }
    public int GetInstanceID() => _id;
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => _id;

    internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
    public static implicit operator bool(Object o) => Alive(o);
    public static bool operator ==(Object a, Object b) =>
        ReferenceEquals(a, null) ? !Alive(b) : ReferenceEquals(b, null) ? !Alive(a) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj, float t = 0) { if (Alive(obj)) EngineLoop.RequestDestroy(obj, t); }

    public static Object Instantiate(Object original) => EngineLoop.Clone(original, null);
    public static Object Instantiate(Object original, Transform parent) => EngineLoop.Clone(original, parent);
    public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineLoop.Clone(original, parent);

    public static T FindObjectOfType<T>() where T : Object => EngineLoop.Scene<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.Scene<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> _comps = new();
    internal bool _active = true;

    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool root)
    {
        this.name = name;
        transform = new Transform();
        Attach(transform);
        if (root) EngineLoop.AddRoot(this);
    }

    public Transform transform { get; }
    public bool activeSelf => _active;
    public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (_active == value) return;
        bool was = activeInHierarchy;
        _active = value;
        if (_destroyed || was == activeInHierarchy) return;
        if (value) EngineLoop.ActivateTree(this); else EngineLoop.DeactivateTree(this);
    }

    internal void Attach(Component c) { c._go = this; _comps.Add(c); }

    public Component AddComponent(Type type)
    {
        if (type == typeof(Transform)) return transform;
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (activeInHierarchy) EngineLoop.Activate(c);
        return c;
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public T GetComponent<T>() { foreach (var c in _comps) if (c is T t) return t; return default; }
    public T[] GetComponents<T>() => _comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive).ToArray();
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t._parent)
            if (t.gameObject.activeInHierarchy) foreach (var c in t.gameObject._comps) if (c is T r) return r;
        return default;
    }

    public void SendMessage(string methodName, object value = null)
    {
        // This stub sends the message to components even on inactive objects and silently skips a
        // method that no component has. Unity doesn't send messages to inactive objects, and by
        // default reports a missing receiver as an error.
        foreach (var c in _comps.ToArray()) if (c is MonoBehaviour m && !m._destroyed) EngineLoop.Send(m, methodName, value);
    }

    IEnumerable<T> Below<T>(bool includeInactive) =>
        includeInactive || activeInHierarchy ? Tree(includeInactive).SelectMany(g => g._comps).OfType<T>() : Enumerable.Empty<T>();

    internal IEnumerable<GameObject> Tree(bool includeInactive)
    {
        yield return this;
        foreach (var ch in transform._children)
            if (includeInactive || ch.gameObject._active) foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
    }
}

public class Component : Object
{
    internal GameObject _go;
    internal bool _awoken, _started, _running, _listed;

    public GameObject gameObject => _go;
    public Transform transform => _go?.transform;
    public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
    internal virtual bool IsOn => true;

    public T GetComponent<T>() => _go.GetComponent<T>();
    public T[] GetComponents<T>() => _go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    public void SendMessage(string methodName, object value = null) => _go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    internal bool _enabled = true;
    internal override bool IsOn => _enabled;

    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (_go == null || _destroyed || !_go.activeInHierarchy) return;
            if (value) EngineLoop.Activate(this); else EngineLoop.Deactivate(this);
        }
    }
}

public class MonoBehaviour : Behaviour { }

public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> _children = new();
    internal Vector3 _localPosition, _localScale = Vector3.one;
    internal Quaternion _localRotation = Quaternion.identity;

    internal Transform() { }

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public int childCount => _children.Count;
    public Transform GetChild(int index) => _children[index];
    public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
    public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        if (ReferenceEquals(p, _parent)) return;
        for (var a = p; a != null; a = a._parent)
            if (a == this) throw new InvalidOperationException("Cannot parent a transform to its own child.");
        bool was = gameObject.activeInHierarchy;
        Vector3 worldPosition = position, worldScale = lossyScale;
        Quaternion worldRotation = rotation;
        Link(p);
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
            var parentScale = p == null ? Vector3.one : p.lossyScale;
            _localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
        }
        if (_destroyed || was == gameObject.activeInHierarchy) return;
        if (!was) EngineLoop.ActivateTree(gameObject); else EngineLoop.DeactivateTree(gameObject);
    }

    internal void Link(Transform p)
    {
        if (_parent != null) _parent._children.Remove(this); else EngineLoop._roots.Remove(gameObject);
        _parent = p;
        if (p != null) p._children.Add(this); else if (!_destroyed) EngineLoop.AddRoot(gameObject);
    }

    static float Div(float a, float b) => b == 0 ? 0 : a / b;

    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
    public Vector3 localScale { get => _localScale; set => _localScale = value; }
    public Vector3 position
    {
        get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
        set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
        set => _localRotation = _parent == null ? value : Quaternion.Inv(_parent.rotation) * value;
    }
    public Vector3 lossyScale
    {
        get { var p = _parent == null ? Vector3.one : _parent.lossyScale; return new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z); }
    }

    public void Rotate(float x, float y, float z) => _localRotation = _localRotation * Quaternion.Euler(x, y, z);

    public Vector3 TransformPoint(Vector3 p)
    {
        var v = _localPosition + _localRotation * new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z);
        return _parent == null ? v : _parent.TransformPoint(v);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        var v = Quaternion.Inv(_localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition);
        return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
    }
}

public static class EngineLoop
{
    internal static readonly List<GameObject> _roots = new();
    static readonly List<Component> _live = new();
    static readonly List<(Object obj, double due)> _doomed = new();
    static readonly Dictionary<Type, MethodInfo[]> _hooks = new();
    static readonly Dictionary<(Type, string), MethodInfo> _msgs = new();
    static readonly Dictionary<Type, FieldInfo[]> _fields = new();
    /// <summary>
    /// Only these six hooks are ever called by this loop, so LateUpdate and FixedUpdate never run,
    /// unlike Unity, which calls them each frame or fixed step.
    /// </summary>
    static readonly string[] HookNames = { "Awake", "OnEnable", "Start", "Update", "OnDisable", "OnDestroy" };
    const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, OnDisable = 4, OnDestroy = 5;

    public static void Step(float deltaSeconds)
    {
        Time.Advance(deltaSeconds);
        Input.Advance();
        _live.RemoveAll(c => { if (c._running && !c._destroyed) return false; c._listed = false; return true; });
        var snap = _live.ToArray();
        foreach (var c in snap)
            if (c._running && !c._started && !Dying(c)) { c._started = true; Call(c, Start); }
        foreach (var c in snap)
            if (c._running && c._started && !Dying(c)) Call(c, Update);
        for (int pass = 0; pass < 100; pass++)
        {
            var due = _doomed.Where(d => d.due <= Time._time).ToList();
            if (due.Count == 0) break;
            _doomed.RemoveAll(d => d.due <= Time._time);
            foreach (var d in due) DoDestroy(d.obj);
        }
    }

    public static void Broadcast(string method, object arg = null)
    {
        var targets = new List<MonoBehaviour>();
        foreach (var r in _roots.Where(r => r._active).ToArray())
            foreach (var g in r.Tree(false))
                targets.AddRange(g._comps.OfType<MonoBehaviour>().Where(m => m._running));
        foreach (var m in targets) if (m._running) Send(m, method, arg);
    }

    internal static void AddRoot(GameObject g)
    {
        int i = _roots.Count;
        while (i > 0 && _roots[i - 1].GetInstanceID() > g.GetInstanceID()) i--;
        _roots.Insert(i, g);
    }

    internal static IEnumerable<T> Scene<T>() where T : Object =>
        _roots.Where(r => r._active).ToArray().SelectMany(r => r.Tree(false)).SelectMany(g => g._comps.Cast<Object>().Prepend(g)).OfType<T>();

    static bool Dying(Component c)
    {
        if (c._dying || c._destroyed) return true;
        for (var t = c._go.transform; t != null; t = t._parent) if (t.gameObject._dying) return true;
        return false;
    }

    static MethodInfo[] Hooks(Type type)
    {
        if (_hooks.TryGetValue(type, out var h)) return h;
        h = new MethodInfo[HookNames.Length];
        for (int i = 0; i < h.Length; i++) h[i] = Find(type, HookNames[i], 0);
        return _hooks[type] = h;
    }

    static MethodInfo Find(Type type, string name, int maxArgs)
    {
        for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxArgs) return m;
        return null;
    }

    static void Invoke(MethodInfo m, object target, object[] args)
    {
        try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { EngineLog.Add($"error: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}"); }
    }

    static void Call(Component c, int hook) { var m = Hooks(c.GetType())[hook]; if (m != null) Invoke(m, c, null); }

    internal static void Send(Component c, string method, object value)
    {
        var key = (c.GetType(), method);
        if (!_msgs.TryGetValue(key, out var m)) _msgs[key] = m = Find(c.GetType(), method, 1);
        if (m != null) Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
    }

    internal static void Activate(Component c)
    {
        var go = c._go;
        if (c._destroyed || !go.activeInHierarchy) return;
        if (!c._awoken)
        {
            c._awoken = true;
            Call(c, Awake);
            if (c._destroyed || !go.activeInHierarchy) return;
        }
        if (!c.IsOn || c._running) return;
        c._running = true;
        var h = Hooks(c.GetType());
        if (!c._listed && (h[Start] != null || h[Update] != null)) { c._listed = true; _live.Add(c); }
        Call(c, OnEnable);
    }

    internal static void Deactivate(Component c)
    {
        if (!c._running) return;
        c._running = false;
        Call(c, OnDisable);
    }

    internal static void ActivateTree(GameObject go)
    {
        foreach (var c in go._comps.ToArray()) { if (!go.activeInHierarchy) return; Activate(c); }
        foreach (var ch in go.transform._children.ToArray())
            if (ch.gameObject._active && ch._parent == go.transform) ActivateTree(ch.gameObject);
    }

    internal static void DeactivateTree(GameObject go)
    {
        foreach (var c in go._comps.ToArray()) Deactivate(c);
        foreach (var ch in go.transform._children.ToArray()) if (ch.gameObject._active) DeactivateTree(ch.gameObject);
    }

    internal static void RequestDestroy(Object o, float t)
    {
        if (t <= 0) o._dying = true;
        _doomed.Add((o, t <= 0 ? double.NegativeInfinity : Time._time + t));
    }

    internal static void DoDestroy(Object o)
    {
        // Destroying a Transform is silently ignored in this stub, while Unity refuses it with an
        // error.
        if (o._destroyed || o is Transform) return;
        if (o is GameObject go)
        {
            if (go.activeInHierarchy) DeactivateTree(go);
            DestroyCalls(go);
            if (go._destroyed) return;
            MarkDead(go);
            go.transform.Link(null);
        }
        else if (o is Component c)
        {
            Deactivate(c);
            if (c._awoken) Call(c, OnDestroy);
            c._go._comps.Remove(c);
            c._destroyed = true;
        }
        else o._destroyed = true;
    }

    static void DestroyCalls(GameObject go)
    {
        foreach (var c in go._comps.ToArray()) if (c._awoken && !c._destroyed) Call(c, OnDestroy);
        foreach (var ch in go.transform._children.ToArray()) DestroyCalls(ch.gameObject);
    }

    static void MarkDead(GameObject go)
    {
        go._destroyed = true;
        foreach (var c in go._comps) { c._destroyed = true; c._running = false; }
        foreach (var ch in go.transform._children) MarkDead(ch.gameObject);
    }

    internal static Object Clone(Object orig, Transform parent)
    {
        if (!Object.Alive(orig)) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = orig as GameObject ?? (orig as Component)?._go;
        if (src == null)
        {
            var a = (Object)New(orig.GetType());
            CopyFields(orig, a, null, 0);
            a.name = orig.name + "(Clone)";
            return a;
        }
        var map = new Dictionary<Object, Object>();
        var root = CloneTree(src, map);
        foreach (var kv in map)
            if (kv.Key is Component c && c is not Transform)
            {
                CopyFields(c, kv.Value, map, 0);
                if (c is Behaviour b) ((Behaviour)kv.Value)._enabled = b._enabled;
            }
        root.name = src.name + "(Clone)";
        root.transform._parent = null;
        root.transform.Link(parent);
        if (root.activeInHierarchy) ActivateTree(root);
        return map[orig];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var g = new GameObject(src.name, false) { _active = src._active };
        Transform srcTransform = src.transform, t = g.transform;
        map[src] = g;
        map[srcTransform] = t;
        (t._localPosition, t._localRotation, t._localScale) = (srcTransform._localPosition, srcTransform._localRotation, srcTransform._localScale);
        foreach (var c in src._comps)
            if (c is not Transform) { var n = (Component)Activator.CreateInstance(c.GetType(), true); g.Attach(n); map[c] = n; }
        foreach (var ch in srcTransform._children)
        {
            var childClone = CloneTree(ch.gameObject, map);
            childClone.transform._parent = t;
            t._children.Add(childClone.transform);
        }
        return g;
    }

    static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

    static bool SerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
        && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

    static bool Copyable(Type t) =>
        t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || SerializableClass(t)
        || (t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType()))
        || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]));

    static FieldInfo[] Fields(Type type)
    {
        if (_fields.TryGetValue(type, out var f)) return f;
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!fi.IsInitOnly && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && Copyable(fi.FieldType))
                    list.Add(fi);
        return _fields[type] = list.ToArray();
    }

    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
    {
        foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, depth));
    }

    static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
    {
        if (v == null || t.IsValueType || v is string) return v;
        if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
        if (depth > 10) return null;
        if (v is Array a)
        {
            var elementType = t.GetElementType();
            var newArray = Array.CreateInstance(elementType, a.Length);
            for (int i = 0; i < a.Length; i++) newArray.SetValue(Copy(a.GetValue(i), elementType, map, depth + 1), i);
            return newArray;
        }
        if (v is IList l)
        {
            var elementType = t.GetGenericArguments()[0];
            var newList = (IList)Activator.CreateInstance(t);
            foreach (var e in l) newList.Add(Copy(e, elementType, map, depth + 1));
            return newList;
        }
        var n = New(v.GetType());
        CopyFields(v, n, map, depth + 1);
        return n;
    }
}
