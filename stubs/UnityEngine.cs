// Stand-in for the Unity engine's object model and player loop (UnityEngine): objects, components,
// the lifecycle calls Unity makes, Invoke and coroutines. No editor, no renderer. The host (example/)
// builds the scene in code and drives the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a GameObject and its components' field values into a live object and wakes it.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only the root object is copied, without its children, and the rotation argument is
            // ignored, whereas Unity clones the whole hierarchy and applies the rotation.
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)") { activeSelf = false };
            copy.transform.position = position;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                // Every instance field is copied, including private fields that are not
                // serialized, whereas Unity's clone carries over only serialized fields; fields
                // declared on MonoBehaviour and Component themselves are skipped.
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(clone, f.GetValue(c));
                copy.Attach(clone);
            }
            copy.SetActive(source.activeSelf);
            return copy;
        }

        /// <summary>
        /// Destruction takes effect at once and no OnDestroy is called, whereas Unity destroys at
        /// the end of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.live) go.Propagate(false);
                go.transform.SetParent(null);
                go.MarkDestroyed();
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && c.gameObject.live) m.Sleep();
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() =>
            Engine.scene.Where(o => o.live).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => inScene && !destroyed && activeInHierarchy;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m && live) m.Wake();
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                var old = transform;
                transform = t;
                if (old == null) { components.Add(t); return; }
                // A RectTransform takes the place of the plain Transform, as in Unity.
                components[components.IndexOf(old)] = t;
                t.localPosition = old.localPosition;
                foreach (var child in old.children.ToArray()) child.SetParent(t);
                if (old.parent != null) { var siblings = old.parent.children; siblings[siblings.IndexOf(old)] = t; t.parentTransform = old.parent; }
            }
            else components.Add(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = live;
            activeSelf = value;
            if (was != live) Propagate(live);
        }

        internal void Propagate(bool on)
        {
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
                if (on) m.Wake(); else m.Sleep();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Propagate(on);
        }

        internal void MarkDestroyed()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.MarkDestroyed();
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            Engine.scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        bool awoken;
        internal bool started;

        internal void Call(string method)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // A missing method is skipped silently, for Invoke as well, whereas Unity logs an
            // error for an Invoke it cannot call.
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            Call("OnEnable");
        }

        internal void Sleep()
        {
            // Unity stops a behaviour's coroutines when its object goes inactive.
            Engine.timers.RemoveAll(t => t.owner == this && t.routine != null);
            Call("OnDisable");
        }

        public void Invoke(string methodName, float time) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time });

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The host's side of the engine: the player loop, prefabs and unloading the scene.</summary>
    public static class Engine
    {
        internal class Timer { public MonoBehaviour owner; public string method; public IEnumerator routine; public float due; }
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();

        /// <summary>A GameObject kept out of the running scene, to be instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { inScene = false };
            scene.Remove(go);
            return go;
        }

        /// <summary>One frame: the clock moves on by seconds; Start, Update, due Invokes and coroutines, LateUpdate.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            foreach (var m in Live())
                if (!m.started && m.gameObject.live) { m.started = true; m.Call("Start"); }
            foreach (var m in Live()) if (m.gameObject.live) m.Call("Update");
            foreach (var t in timers.ToArray())
            {
                if (t.owner == null) { timers.Remove(t); continue; }
                if (t.due > Time.time) continue;
                timers.Remove(t);
                if (t.routine == null) t.owner.Call(t.method); else Resume(t.owner, t.routine);
            }
            foreach (var m in Live()) if (m.gameObject.live) m.Call("LateUpdate");
        }

        /// <summary>Destroys every object of the scene.</summary>
        public static void Unload()
        {
            foreach (var go in scene.Where(o => o.transform.parent == null).ToArray()) Object.Destroy(go);
            timers.Clear();
            Input.touches = new Touch[0];
        }

        static List<MonoBehaviour> Live() =>
            scene.Where(o => o.live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                timers.Add(new Timer { owner = owner, routine = routine, due = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0) });
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            // Parents' rotation and scale are not applied, whereas Unity's world position includes
            // them.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            // localPosition is kept, so the world position moves with the new parent, whereas
            // Unity's SetParent keeps the world position by default.
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(float x, float y, float z) => localPosition = localPosition + new Vector3(x, y, z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The rect's corner is placed at 0, 0, whereas Unity offsets it by the pivot, giving
        /// -width/2, -height/2 for the default centre pivot.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
