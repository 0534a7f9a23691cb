// Plain stand-in for the Unity engine (namespace UnityEngine): objects, components, scripts and the transform
// hierarchy. It keeps state and runs the scripts' lifecycle (see Engine); there is no renderer behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() => id;
        /// <summary>
        /// Only a null check here; Unity's conversion also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
        /// <summary>
        /// Takes only the first component of type T from each active object, unlike Unity, which
        /// returns every matching component, several on one object included.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

        // Clones the whole tree, components and fields included; references inside the tree point at the copies.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // The original is cast to GameObject, so a component passed here is not cloned and no
            // copied component comes back, unlike Unity, which clones the component's whole object
            // and returns the matching copy.
            GameObject copy = Clone(original as GameObject, map);
            foreach (Object o in map.Values)
                Engine.Remap(o, map);
            copy.name = original.name + "(Clone)";
            copy.transform.parent = null;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Object o in map.Values)
                if (o is GameObject g) Engine.objects.Add(g);
                else Engine.Register((Component)o);
            return copy as T;
        }

        static GameObject Clone(GameObject go, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)go.MemberwiseClone();
            copy.id = ++lastId;
            map[go] = copy;
            foreach (Component c in go.components)
            {
                var cc = (Component)c.MemberwiseClone();
                cc.id = ++lastId;
                map[c] = cc;
            }
            foreach (Transform child in go.transform)
                Clone(child.gameObject, map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent(typeof(Transform));
        }

        public Transform transform => (Transform)components[0];
        public Renderer renderer => GetComponent<Renderer>();
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value != active) Engine.Toggle(this, () => active = value);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.Deserialize(c);
            components.Add(c);
            Engine.Register(c);
            return c;
        }
        public Component AddComponent(string typeName) => AddComponent(Engine.TypeNamed(typeName));
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(string typeName) => components.FirstOrDefault(c => c.GetType().Name == typeName);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            if (!includeInactive && !activeInHierarchy) return found.ToArray();
            found.AddRange(components.Where(type.IsInstanceOfType));
            foreach (Transform child in transform)
                found.AddRange(child.gameObject.GetComponentsInChildren(type, includeInactive));
            return found.ToArray();
        }

        // Reaches the scripts of an active object only, as the engine's messages do.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = names.Length - 1;
                while (i >= 0 && t != null && t.name == names[i]) { t = t.parent; i--; }
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Renderer renderer => gameObject.renderer;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(string typeName) => gameObject.GetComponent(typeName);
        public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component =>
            gameObject.GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool started;
        internal bool live => isEnabled && gameObject.activeInHierarchy;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (value != isEnabled) Engine.Toggle(gameObject, () => isEnabled = value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.InverseTRS(localPosition, localRotation, localScale);
                return parentT == null ? m : m * parentT.worldToLocalMatrix;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        // Finds by a relative path, inactive children included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string n in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == n);
                if (t == null) return null;
            }
            return t;
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    }
}
