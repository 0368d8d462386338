// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with the lifecycle messages sent by name as the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = Engine.Clone(source);
            if (original is GameObject) return clone as T;
            int index = source.components.IndexOf(original as Component);
            return clone.components[index] as T;
        }

        /// <summary>Frees an asset's native memory; the stand-in's assets hold none, so nothing is left to free.</summary>
        public static void Destroy(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool madeUp;
        internal bool asset;
        bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            // New objects get a RectTransform as component 0 and join the roots; Unity's new
            // GameObject gets a plain Transform.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Engine.W.roots.Add(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !asset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            // On an object that Find or Transform.Find made up, a missing concrete component type
            // is added and returned; Unity's GetComponent gives null when none is attached.
            if (madeUp && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        /// <summary>The components it holds that are a T (none are made).</summary>
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in Engine.Tree(this))
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T) return (T)(object)c;
            // Made-up objects fall back to GetComponent, which can add the component; Unity gives
            // null when no active object in the tree has one.
            return madeUp ? GetComponent<T>() : default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) Engine.Send(c, methodName, value);
        }

        /// <summary>
        /// Finds an active object by name (or root path) anywhere; with no scene, a missing name makes a blank root.
        /// </summary>
        public static GameObject Find(string name)
        {
            var found = Engine.FindActive(name);
            if (found != null) return found;
            string[] parts = name.Split('/');
            // Unity's GameObject.Find returns null for a name it can't find; here the root and the
            // rest of the path are made and flagged madeUp.
            var root = new GameObject(parts[0]) { madeUp = true };
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (var go in Engine.Tree(gameObject))
                if (go.activeInHierarchy)
                    list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool _enabled = true;
        internal bool awoken;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal IEnumerator root;
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int steppedFrame = -1;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            var co = new Coroutine { root = routine, owner = this };
            co.stack.Push(routine);
            Engine.W.routines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.W.routines.Where(c => c.root == routine && c.owner == this).ToArray())
                Engine.Stop(co);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.W.routines.Where(c => c.owner == this).ToArray())
                Engine.Stop(co);
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        float worldAngle { get { return localRotation.eulerAngles.z + (_parent == null ? 0 : _parent.worldAngle); } }

        /// <summary>
        /// The world rotation is built from the z angles of this transform and its parents alone;
        /// Unity composes the full 3D rotations.
        /// </summary>
        public Quaternion rotation { get { return Quaternion.Euler(0, 0, worldAngle); } }

        internal Vector3 lossyScale
        {
            get
            {
                if (_parent == null) return localScale;
                Vector3 p = _parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Euler(0, 0, -localRotation.eulerAngles.z) * (p - localPosition);
            return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            // Only axis.z is used, turning about z by axis.z times angle; Unity's Rotate(axis,
            // angle) turns about the whole axis.
            localRotation = localRotation * Quaternion.Euler(0, 0, axis.z * angle);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            float angle = worldAngle;

            if (_parent != null) _parent.children.Remove(this); else Engine.W.roots.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this); else Engine.W.roots.Add(this);

            if (worldPositionStays)
            {
                position = pos;
                localRotation = Quaternion.Euler(0, 0, angle - (p == null ? 0 : p.worldAngle));
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActiveChanged(gameObject, was);
        }

        /// <summary>
        /// Finds a child by path, inactive ones too; with no scene, the missing children of the path are made.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                var next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    // Unity's Transform.Find returns null for a missing child; here each missing
                    // step is made, flagged madeUp and attached with its local values kept.
                    next = new GameObject(part) { madeUp = true }.transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
