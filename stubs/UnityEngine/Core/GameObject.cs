// Stand-in for UnityEngine.GameObject: components, active state, tags, layers and the Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool isPrefabAsset;
        readonly Transform myTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components)
            : this(name, true, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : null)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool register, Transform transformToUse = null)
        {
            this.name = name;
            myTransform = transformToUse ?? new Transform();
            myTransform.AttachTo(this);
            components.Add(myTransform);
            if (register) Engine.Register(this);
        }

        public Transform transform { get { return myTransform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// The tag setter takes any string in this stub, while Unity rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity only accepts layers 0 to 31 and
        /// logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string t) { return tag == t; }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = myTransform; t != null; t = t.parentInternal)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Engine.HierarchyActivationChanged(this, isActive);
        }

        [Obsolete]
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform child in myTransform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return myTransform;
            RequireComponent.AddRequired(this, componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillSerializedDefaults(c);
            AttachComponent(c);
            return c;
        }

        internal void AttachComponent(Component c, bool awaken = true)
        {
            c.AttachTo(this);
            components.Add(c);
            Engine.ComponentAdded(c, awaken);
        }

        static bool Live(Component c) { return !c.destroyed; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (Live(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in components)
                if (Live(c) && c.GetType().Name == typeName) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => Live(c) && c is T).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type) { return components.Where(c => Live(c) && type.IsInstanceOfType(c)).ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeSelfFlag) yield break;
            yield return this;
            foreach (Transform child in myTransform.children.ToArray())
                foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return g;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            foreach (GameObject g in SelfAndDescendants(includeInactive))
            {
                T found = g.GetComponent<T>();
                if (found != null && !(found is Object o && !o)) return found;
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject g in SelfAndDescendants(false))
            {
                Component found = g.GetComponent(type);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        /// <summary>
        /// This stub checks inactive parents as well, while Unity's GetComponentInParent skips
        /// inactive game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = myTransform; t != null; t = t.parentInternal)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// includeInactive is ignored in this stub, so components on inactive parents are always
        /// returned, while Unity leaves them out when it is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = myTransform; t != null; t = t.parentInternal) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }

        public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Broadcast(this, methodName, parameter, true, options); }

        public void SendMessageUpwards(string methodName) { Messages.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { Messages.Upwards(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Upwards(this, methodName, null, false, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Upwards(this, methodName, value, true, options); }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.LiveGameObjects().Where(g => g.transform.parentInternal == null && g.activeSelfFlag))
            {
                if (root.name != parts[0]) continue;
                if (parts.Length == 1) return root;
                Transform found = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            if (!name.Contains("/"))
                return Engine.LiveGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
