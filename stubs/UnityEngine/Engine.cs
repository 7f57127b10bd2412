// Stand-in for the Unity engine: objects, frames, coroutines and 2D triggers, as far as the game and its start use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// The copy keeps the source's name, and only the root object's own components are cloned,
    /// shallowly, with fields shared. Unity appends (Clone) to the name and deep-copies the whole
    /// child hierarchy.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Component
    {
        GameObject source = original.gameObject;
        GameObject copy = new GameObject(source.name, parent) { tag = source.tag };
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localScale = source.transform.localScale;
        foreach (Component component in source.components.Skip(1))
        {
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        return (T)copy.components[source.components.IndexOf(original)];
    }

    /// <summary>
    /// Only a GameObject can be passed here; a component fails the cast, unlike Unity, which
    /// removes just that component.
    /// </summary>
    public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);

    public static T[] FindObjectsOfType<T>() => Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool started;

    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>()
    {
        T found = GetComponent<T>();
        return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
    }
}

public class MonoBehaviour : Component
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        coroutine.Resume();
        return coroutine;
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal double wake;

    internal void Resume()
    {
        if (routine.MoveNext())
            wake = Engine.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0.00001);
        else
            Engine.coroutines.Remove(this);
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 localEulerAngles;

    /// <summary>
    /// Adds the parents' offsets only; Unity also applies their rotation and scale.
    /// </summary>
    public Vector3 position
    {
        get { return parent == null ? localPosition : parent.position + localPosition; }
        set { localPosition = parent == null ? value : value - parent.position; }
    }

    public Transform Find(string name) => Engine.all.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;

    public void Translate(Vector3 translation) => localPosition += translation;
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    bool active = true;

    public GameObject(string name, Transform parent = null)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        transform.parent = parent;
        Engine.all.Add(this);
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);

    /// <summary>
    /// A method that no behaviour defines is skipped silently, whereas Unity's default SendMessage
    /// logs an error when nothing receives it.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            Engine.Send(behaviour, methodName, value);
    }
}

// What the host does each frame; the start and the tests call it.
public static class Engine
{
    internal static List<GameObject> all = new List<GameObject>();
    internal static List<Coroutine> coroutines = new List<Coroutine>();
    internal static HashSet<GameObject> destroyed = new HashSet<GameObject>();
    internal static double time;
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    internal static List<GameObject> Active() => all.Where(g => g.activeInHierarchy).ToList();

    internal static void Send(MonoBehaviour behaviour, string methodName, object value = null)
    {
        MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
    }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in behaviours)
            Send(behaviour, "Update");
        foreach (Coroutine coroutine in coroutines.ToList())
            if (time + 0.000001 >= coroutine.wake)
                coroutine.Resume();
        Trigger();
        Flush();
    }

    public static void Clear()
    {
        destroyed.UnionWith(all);
        Flush();
    }

    /// <summary>
    /// Any two overlapping boxes fire OnTriggerEnter2D, and their sizes ignore the transform's
    /// scale. Unity also needs a Rigidbody2D on one side and scales colliders.
    /// </summary>
    static void Trigger()
    {
        List<Collider2D> colliders = Object.FindObjectsOfType<Collider2D>().ToList();
        HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                Vector3 distance = a.transform.position - b.transform.position;
                if (System.Math.Abs(distance.x) * 2 < a.width + b.width && System.Math.Abs(distance.y) * 2 < a.height + b.height && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            }
        touching = now;
    }

    static bool IsDestroyed(Transform transform) => transform != null && (destroyed.Contains(transform.gameObject) || IsDestroyed(transform.parent));

    static void Flush()
    {
        List<GameObject> gone = all.Where(g => IsDestroyed(g.transform)).ToList();
        destroyed.Clear();
        all.RemoveAll(gone.Contains);
        coroutines.RemoveAll(c => gone.Contains(c.owner.gameObject));
        foreach (MonoBehaviour behaviour in gone.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.started))
            Send(behaviour, "OnDestroy");
    }
}
