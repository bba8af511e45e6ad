// Stand-in for the engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This stub returns only the name, while Unity adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame in which t scaled seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) => Host.ScheduleDestroy(obj, t);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Host.Copy(go);
            if (original is Component c)
            {
                GameObject copy = Host.Copy(c.gameObject);
                return (T)(Object)copy.components[c.gameObject.components.IndexOf(c)];
            }
            // Unity can also instantiate other kinds of Object, such as a ScriptableObject, but
            // this stub throws for anything that is neither a GameObject nor a component.
            throw new ArgumentException("Instantiate takes a GameObject or a component");
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, activeSelfFlag = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.Register(this);
            foreach (Type t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.asset;
        internal bool Live => !destroyed && !IsAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            if (value) Host.AwakeTree(this); else Host.KillCoroutines();
        }

        public bool CompareTag(string t) => tag == t;

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Add((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour m) Host.AwakeBehaviour(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !g.activeSelfFlag) return;
            found.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
                received |= Host.Call(m, methodName);
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// Matches the exact name only, while Unity also accepts a slash-separated path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that no object carries gives null in this stub, unlike Unity, which throws when
        /// the tag is not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.LiveObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.LiveObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so switching it runs no OnEnable or OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime = float.NegativeInfinity, resumeRealtime = float.NegativeInfinity;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Host.StopCoroutine(routine);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
        /// <summary>A repeat rate of 0 or less runs the method once.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.AddInvoke(this, methodName, time, repeatRate > 0 ? repeatRate : -1f);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        /// <summary>
        /// Keeps world position and rotation as Unity does, but leaves localScale unchanged, while
        /// Unity also adjusts it to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        /// <summary>
        /// Looks only at direct children with that exact name, while Unity also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        internal Vector3 LossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.LossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.LossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.LossyScale, v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public void Rotate(float x, float y, float z) => localRotation = (localRotation * Quaternion.Euler(x, y, z)).Normalized();

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = (q * rotation).Normalized();
        }
    }

    public class RectTransform : Transform { }
}
