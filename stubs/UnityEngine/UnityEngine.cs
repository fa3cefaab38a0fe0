// A stand-in for the Unity engine, not Unity: what the game's scripts call, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 zero => new(0, 0);
    public static Vector2 up => new(0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
}

public struct Vector3(float x, float y, float z = 0)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new(0, 0);
    public static Vector3 up => new(0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

// A turn about z, in degrees.
public struct Quaternion(float angle)
{
    public float angle = angle;
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float r = q.angle * Mathf.PI / 180, c = Mathf.Cos(r), s = Mathf.Sin(r);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

public static class Mathf
{
    public const float PI = MathF.PI;
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// NextDouble stays below 1, so max itself is never returned; Unity's float Range includes max.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 s per frame; in Unity deltaTime is the measured length of each frame.
    /// </summary>
    public const float deltaTime = 0.02f;
}

public enum KeyCode { W, A, S, D, Space, Escape }

public static class Input
{
    public static readonly HashSet<KeyCode> held = new();
    internal static HashSet<KeyCode> last = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
    public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
}

public static class Application
{
    /// <summary>
    /// A flag set by Quit; in Unity, Application.quitting is an event and Quit closes the player.
    /// </summary>
    public static bool quitting;
    public static void Quit() => quitting = true;
}

public class WaitForSeconds(float seconds)
{
    public readonly float seconds = seconds;
}

public class WaitForSecondsRealtime(float time) : WaitForSeconds(time);

#pragma warning disable 660, 661
public class Object
{
    internal bool destroyed;

    // A destroyed object counts as null.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    /// <summary>
    /// Takes effect at once; Unity delays the destruction until after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj) => Engine.Destroy(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf { get; internal set; } = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    /// <summary>
    /// A new GameObject joins Engine.objects only through LoadScene or Instantiate; Unity puts each
    /// one into the scene as it is made.
    /// </summary>
    public GameObject() => transform = AddComponent<Transform>();
    public void SetActive(bool value) => Engine.SetActive(this, value);
    public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

    public T AddComponent<T>() where T : Component, new()
    {
        // Sends no Awake or OnEnable; Unity calls them at once when a MonoBehaviour is added to an
        // active object.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    internal Component Copy() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public float localAngle;

    // Set on root objects only.
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = value;
    }

    public Quaternion rotation
    {
        get => new(parent == null ? localAngle : parent.rotation.angle + localAngle);
        set => localAngle = value.angle;
    }
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float angularVelocity;
    /// <summary>
    /// Velocity changes at once, as if mass were 1; Unity applies a force during the next physics
    /// step and divides it by mass.
    /// </summary>
    public void AddForce(Vector2 force) => velocity = (Vector3)velocity + force * Time.deltaTime;
    public void AddRelativeForce(Vector2 force) => AddForce(transform.rotation * force);
    public void AddTorque(float torque) => angularVelocity += torque * Time.deltaTime;
}

public class CircleCollider2D : Component
{
    public float radius = 0.5f;
}

public class Collision2D
{
    public GameObject gameObject;
}

public class Camera : Component
{
    public float orthographicSize = 5;
}

public class Animator : Component
{
    public string trigger;
    public void SetTrigger(string name) => trigger = name;
}

public static class Engine
{
    internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public int wake; }

    public static readonly List<GameObject> objects = new();
    public static int frame;
    internal static readonly List<Routine> routines = new();
    static readonly HashSet<MonoBehaviour> awoken = new(), started = new();
    static HashSet<(GameObject, GameObject)> touching = new();

    public static void LoadScene(params GameObject[] scene)
    {
        objects.ToList().ForEach(Destroy);
        objects.AddRange(scene);
        scene.Where(o => o.activeSelf).ToList().ForEach(Enable);
    }

    public static void Frame()
    {
        frame++;
        foreach (var b in Behaviours())
            if (b.gameObject.activeSelf && started.Add(b))
                Send(b, "Start");
        Behaviours().ForEach(b => Send(b, "FixedUpdate"));
        foreach (var body in Active<Rigidbody2D>())
        {
            // No gravity or drag act here, though a Unity Rigidbody2D falls under gravity by
            // default.
            body.transform.position += body.velocity * Time.deltaTime;
            body.transform.localAngle += body.angularVelocity * Time.deltaTime;
        }
        var circles = Active<CircleCollider2D>();
        // Overlapping circles only trigger OnCollisionEnter2D: nothing pushes them apart, and
        // unlike Unity no Rigidbody2D is needed on either object.
        var now = (from a in circles from b in circles
                   where a != b && ((Vector2)(a.transform.position - b.transform.position)).magnitude < a.radius + b.radius
                   select (a.gameObject, b.gameObject)).ToHashSet();
        foreach (var (a, b) in now.Except(touching).ToList())
            Behaviours(a).ForEach(m => Send(m, "OnCollisionEnter2D", new Collision2D { gameObject = b }));
        touching = now;
        Behaviours().ForEach(b => Send(b, "Update"));
        foreach (var r in routines.ToList())
            if (r.wake <= frame && routines.Contains(r))
                Step(r);
        Input.last = new(Input.held);
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
    {
        var routine = new Routine { owner = owner, steps = steps };
        routines.Add(routine);
        Step(routine);
    }

    internal static void SetActive(GameObject o, bool value)
    {
        if (o.activeSelf == value)
            return;
        o.activeSelf = value;
        if (value)
            Enable(o);
        else
            routines.RemoveAll(r => r.owner.gameObject == o);
    }

    internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = new GameObject { tag = original.tag, activeSelf = original.activeSelf };
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        clone.components.AddRange(original.components.Where(c => c is not Transform).Select(c => c.Copy()));
        clone.components.ForEach(c => c.gameObject = clone);
        objects.Add(clone);
        if (clone.activeSelf)
            Enable(clone);
        return clone;
    }

    internal static void Destroy(Object obj)
    {
        obj.destroyed = true;
        if (obj is Component c)
            c.gameObject.components.Remove(c);
        else if (obj is GameObject o && objects.Remove(o))
            o.components.ForEach(c => c.destroyed = true);
        routines.RemoveAll(r => r.owner.destroyed);
    }

    static List<MonoBehaviour> Behaviours(GameObject o) => o.components.OfType<MonoBehaviour>().ToList();

    static List<MonoBehaviour> Behaviours() => objects.SelectMany(Behaviours).ToList();

    static List<T> Active<T>() where T : Component => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();

    static void Enable(GameObject o)
    {
        foreach (var b in Behaviours(o))
        {
            if (awoken.Add(b))
                Send(b, "Awake");
            Send(b, "OnEnable");
        }
    }

    // Unity finds its messages by name, private ones and those of base classes too.
    static void Send(MonoBehaviour b, string message, params object[] args)
    {
        for (var type = b.GetType(); type != null && !b.destroyed && b.gameObject.activeSelf; type = type.BaseType)
            if (type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is MethodInfo method)
            {
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
    }

    // A step runs to the next yield: null waits a frame, a WaitForSeconds its seconds.
    static void Step(Routine r)
    {
        if (!r.steps.MoveNext())
            routines.Remove(r);
        else
            r.wake = frame + (r.steps.Current is WaitForSeconds wait ? (int)Math.Round(wait.seconds / Time.deltaTime) : 1);
    }
}
