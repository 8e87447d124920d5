// Stand-in for the Unity engine: objects, the player loop (Engine.Frame, 1/60 s) and keys the host holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class ExecuteInEditMode : Attribute
{
}

public class Object
{
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal float DestroyTime = float.MaxValue;

    public string name;

    public static T Instantiate<T>(T original, Transform parent = null) where T : Component
    {
        var clones = new Dictionary<object, object>();
        var clone = Clone(original.gameObject, clones);
        foreach (var component in clones.Values.OfType<Component>())
        {
            // Fields that point into the prefab point into the clone
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    if (value != null && clones.ContainsKey(value))
                    {
                        field.SetValue(component, clones[value]);
                    }
                }
            }
        }
        clone.transform.SetParent(parent);
        if (clone.activeInHierarchy)
        {
            clone.Wake();
        }
        return (T)clones[original];
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
    {
        var clone = Instantiate(original);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }

    /// <summary>
    /// Only a GameObject's time is checked each frame, so destroying a component here does nothing,
    /// unlike Unity, which removes the component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        obj.DestroyTime = Time.time + t;
    }

    /// <summary>
    /// Empty in this stub; Unity keeps the object alive across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
    }

    public static T[] FindObjectsOfType<T>()
    {
        return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();
    }

    private static GameObject Clone(GameObject original, Dictionary<object, object> clones)
    {
        var clone = new GameObject(original.name) { activeSelf = original.activeSelf };
        clones[original] = clone;
        clone.Components.Clear();
        foreach (var component in original.Components)
        {
            var copy = (Component)component.MemberwiseClone();
            copy.gameObject = clone;
            copy.Awoken = copy.Started = false;
            clone.Components.Add(copy);
            clones[component] = copy;
        }
        clone.transform = (Transform)clones[original.transform];
        clone.transform.Children = new List<Transform>();
        foreach (var child in original.transform.Children)
        {
            Clone(child.gameObject, clones).transform.SetParent(clone.transform);
        }
        return clone;
    }
}

public class GameObject : Object
{
    internal List<Component> Components = new List<Component>();

    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; internal set; }

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Components.Add(transform);
        Engine.Objects.Add(this);
    }

    public bool activeInHierarchy
    {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        Components.Add(component);
        if (activeInHierarchy)
        {
            component.Wake();
        }
        return component;
    }

    /// <summary>
    /// Deactivating sends no OnDisable here, unlike Unity, which calls it on the object's enabled
    /// behaviours.
    /// </summary>
    public void SetActive(bool value)
    {
        var wasActive = activeInHierarchy;
        activeSelf = value;
        if (!wasActive && activeInHierarchy)
        {
            Wake();
        }
    }

    internal void Wake()
    {
        foreach (var component in Components.ToList())
        {
            component.Wake();
        }
        foreach (var child in transform.Children.Where(c => c.gameObject.activeSelf).ToList())
        {
            child.gameObject.Wake();
        }
    }
}

public class Component : Object
{
    internal bool Awoken;
    internal bool Started;

    public GameObject gameObject { get; internal set; }

    public Transform transform
    {
        get { return gameObject.transform; }
    }

    public T GetComponent<T>()
    {
        return gameObject.Components.OfType<T>().FirstOrDefault();
    }

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Includes inactive descendants, unlike Unity's default, which skips them.
    /// </summary>
    public T[] GetComponentsInChildren<T>()
    {
        return transform.Subtree().SelectMany(t => t.gameObject.Components).OfType<T>().ToArray();
    }

    internal void Wake()
    {
        if (!Awoken)
        {
            Awoken = true;
            Send("Awake");
        }
        Send("OnEnable");
    }

    internal void Send(string message)
    {
        GetType().GetMethod(message, All, Type.EmptyTypes)?.Invoke(this, null);
    }
}

public class Transform : Component
{
    internal List<Transform> Children = new List<Transform>();

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get; private set; }

    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
        set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
    }

    public Quaternion rotation
    {
        get { return parent == null ? localRotation : parent.rotation * localRotation; }
        set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Vector3 forward
    {
        get { return rotation * Vector3.forward; }
    }

    public Vector3 up
    {
        get { return rotation * Vector3.up; }
    }

    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    /// <summary>
    /// Keeps the local position and rotation, so the world pose changes, unlike Unity's SetParent,
    /// which keeps the world pose by default.
    /// </summary>
    public void SetParent(Transform value)
    {
        parent?.Children.Remove(this);
        parent = value;
        value?.Children.Add(this);
    }

    internal IEnumerable<Transform> Subtree()
    {
        return Children.SelectMany(c => c.Subtree()).Prepend(this);
    }
}

public class MonoBehaviour : Component
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { Owner = this, Routine = routine };
        Engine.Coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine)
    {
        Engine.Coroutines.Remove(routine);
    }
}

public class Coroutine
{
    internal MonoBehaviour Owner;
    internal IEnumerator Routine;

    internal void Step()
    {
        if (!Owner.gameObject.activeInHierarchy || !Routine.MoveNext())
        {
            Engine.Coroutines.Remove(this);
        }
    }

    internal bool Waiting
    {
        get { return Routine.Current is YieldInstruction instruction && instruction.KeepWaiting(); }
    }
}

public class YieldInstruction
{
    internal Func<bool> KeepWaiting = () => false;
}

public class WaitForSeconds : YieldInstruction
{
    public WaitForSeconds(float seconds)
    {
        var until = Time.time + seconds;
        KeepWaiting = () => Time.time < until;
    }
}

public static class Engine
{
    internal static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

    public static void Reset()
    {
        Objects.Clear();
        Coroutines.Clear();
        Time.time = 0;
    }

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        var coroutines = Coroutines.ToList();
        foreach (var body in Object.FindObjectsOfType<Rigidbody>())
        {
            body.Step();
        }
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in behaviours.Where(b => !b.Started))
        {
            behaviour.Started = true;
            behaviour.Send("Start");
        }
        foreach (var behaviour in behaviours)
        {
            behaviour.Send("Update");
        }
        foreach (var coroutine in coroutines.Where(c => !c.Waiting))
        {
            coroutine.Step();
        }
        foreach (var doomed in Objects.Where(g => g.DestroyTime <= Time.time).ToList())
        {
            doomed.SetActive(false);
            Objects.Remove(doomed);
        }
        Input.EndFrame();
    }
}

public static class Time
{
    /// <summary>
    /// Fixed at 1/60 s, while Unity's varies with the real frame time.
    /// </summary>
    public static readonly float deltaTime = 1f / 60;

    public static float time { get; internal set; }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }
}

public enum KeyCode
{
    A,
    D,
    S,
    W,
    P,
    Space,
    UpArrow,
    DownArrow,
    LeftArrow,
    RightArrow,
    Alpha1,
    Alpha2,
    Alpha3
}

public static class Input
{
    private static readonly Dictionary<KeyCode, int> _held = new Dictionary<KeyCode, int>();
    private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

    public static void Hold(KeyCode key, int frames)
    {
        _held[key] = frames;
        _down.Add(key);
    }

    public static bool GetKey(KeyCode key)
    {
        return _held.ContainsKey(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return _down.Contains(key);
    }

    /// <summary>
    /// Jumps straight to -1, 0 or 1 with no smoothing, and any name but Horizontal reads as
    /// vertical, unlike Unity, which smooths the default axes and throws for an undefined one.
    /// </summary>
    public static float GetAxis(string axisName)
    {
        return axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
    }

    private static float Axis(KeyCode key, KeyCode arrow)
    {
        return GetKey(key) || GetKey(arrow) ? 1 : 0;
    }

    internal static void EndFrame()
    {
        _down.Clear();
        foreach (var key in _held.Keys.ToList())
        {
            if (--_held[key] <= 0)
            {
                _held.Remove(key);
            }
        }
    }
}
