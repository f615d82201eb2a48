// Engine stand-in: objects, game objects, components, transforms and scripts (life cycle, messages,
// coroutines), as the game's scripts expect them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        internal void Check()
        {
            if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Copies a game object with its children and components; fields pointing inside the copy point at the copy.</summary>
        public static GameObject Instantiate(GameObject source)
        {
            source.Check();
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Value is Component c) Remap(c, map);
            }
            Host.Changed(copy, false);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                    else if (v is Object[] array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] is Object e && map.TryGetValue(e, out Object m)) copy[i] = m;
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        /// <summary>Destroys a game object and its children at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            // Only game objects are destroyed; passing a component or any other object does
            // nothing here, while Unity would remove that component.
            if (o is GameObject g) Host.pendingDestroy.Add(g);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddInternal(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform
        {
            get { Check(); return (Transform)components[0]; }
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            Check();
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Host.Changed(this, before);
        }

        public T GetComponent<T>() where T : class
        {
            Check();
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            Check();
            var c = new T();
            AddInternal(c);
            if (c is MonoBehaviour m && activeInHierarchy && !Host.building) Host.Wake(m);
            return c;
        }

        void AddInternal(Component c)
        {
            c.owner = this;
            components.Add(c);
            Host.components.Add(c);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>Calls the method on every script of this object; one returning IEnumerator starts as a coroutine.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Check();
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour m && Host.Method(m.GetType(), methodName, value) is MethodInfo method)
                    {
                        received = true;
                        m.CallMethod(method, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Host.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.objects)
            {
                if (g.name == name && g.activeInHierarchy) return g;
            }
            return null;
        }

        /// <summary>
        /// Any tag is accepted, and an unknown one gives null in this stub, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in Host.objects)
            {
                if (g.tag == tag && g.activeInHierarchy) return g;
            }
            return null;
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            Transform from = transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.Attach(parent);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component clone = c.Clone();
                copy.AddInternal(clone);
                map[c] = clone;
            }
            foreach (Transform child in from.children.ToArray())
            {
                child.gameObject.CloneTree(to, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { Check(); return owner; }
        }
        public Transform transform => gameObject.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);

        /// <summary>
        /// MemberwiseClone copies every instance field, private ones included, and leaves lists and
        /// other references shared between original and copy unless Remap redirects them; Unity's
        /// Instantiate copies only serialized fields and gives the copy its own lists and arrays.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m && owner.activeInHierarchy && m.awoken)
                {
                    if (value) Host.Enable(m); else Host.Disable(m);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        internal override Component Clone()
        {
            var m = (MonoBehaviour)base.Clone();
            m.awoken = m.onEnabled = m.started = false;
            return m;
        }

        /// <summary>The engine's debug log: not shown to a player.</summary>
        public static void print(object message) => System.Diagnostics.Debug.WriteLine(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            if (Host.Method(GetType(), methodName, value) is MethodInfo method)
            {
                return CallMethod(method, methodName, value) as Coroutine;
            }
            Host.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName) => Host.Stop(this, c => c.name == methodName);
        public void StopCoroutine(IEnumerator routine) => Host.Stop(this, c => c.routine == routine);

        internal object CallMethod(MethodInfo method, string methodName, object value)
        {
            object result = Host.Call(this, method, value);
            if (result is IEnumerator routine) return Host.Start(this, routine, methodName);
            return result;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Check();
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                bool before = owner.activeInHierarchy;
                Attach(value);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                Host.Changed(owner, before);
            }
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get { Check(); return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set
            {
                Check();
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 v = Quaternion.Euler(0, 0, -parentTransform.rotation.z) * (value - parentTransform.position);
                localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }

        Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Quaternion rotation
        {
            get { Check(); return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set
            {
                Check();
                localRotation = parentTransform == null ? value : Quaternion.Euler(0, 0, value.z - parentTransform.rotation.z);
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;

        public void Rotate(float x, float y, float z)
        {
            Check();
            localRotation = localRotation * Quaternion.Euler(x, y, z);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        /// <summary>
        /// Only direct children are searched, by exact name; a path such as a/b matches nothing
        /// here, whereas Unity's Transform.Find follows the path down.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in children)
            {
                if (c.name == n) return c;
            }
            return null;
        }

        public Transform GetChild(int index) => children[index];
    }

    /// <summary>
    /// Yielding a Coroutine does not wait for it here: the caller resumes on the next frame, as
    /// with yield null, while in Unity it waits until that coroutine ends.
    /// </summary>
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done, endOfFrame, waitedInEnd;
        internal int frame;
        internal double until;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// This is not treated specially: a routine yielding it resumes on the next frame after Update,
    /// as with yield null, while Unity resumes it after the fixed step.
    /// </summary>
    public class WaitForFixedUpdate : YieldInstruction { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum Space { World, Self }
}
