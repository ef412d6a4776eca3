// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform),
// written from the game's calls only. Not Unity: just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        // Copies the whole hierarchy; references that point inside it point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(copies);
            copy.transform.localPosition = source.transform.position;
            foreach (Object o in copies.Values)
                (o as Component)?.PointInside(copies);
            Host.Awaken(copy);
            return (T)copies[original];
        }

        public static void Destroy(Object o) => Host.toDestroy.Add(o);

        public static void DestroyImmediate(Object o)
        {
            if (!Alive(o)) return;
            if (o is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                go.Kill();
            }
            o.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isAsset;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        // Assets are never active in a scene.
        public bool activeInHierarchy => !isAsset && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Host.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Host.Awaken(this);
            else foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true)) behaviour.StopAllCoroutines();
        }

        internal GameObject CopyTree(Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)" to the
            // name of the root it instantiates.
            var copy = new GameObject(name) { activeSelf = activeSelf, isAsset = false };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component component in components.Skip(1))
                copies[component] = component.CopyFor(copy);
            foreach (Transform child in transform.children)
            {
                Transform childCopy = child.gameObject.CopyTree(copies).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        internal void Kill()
        {
            destroyed = true;
            Host.scene.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
                (component as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            // Inactive game objects are searched too, unlike Unity, whose GetComponentInParent
            // skips them by default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal Component CopyFor(GameObject owner)
        {
            // MemberwiseClone copies every field, including private fields without SerializeField,
            // and the copy shares any List held in a field. Unity's Instantiate copies only
            // serialized fields and gives serialized lists their own copies.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            owner.components.Add(copy);
            (copy as MonoBehaviour)?.ResetCopy();
            return copy;
        }

        // Fields, and arrays held in fields, that point inside the copied hierarchy point at the copies.
        internal void PointInside(Dictionary<Object, Object> copies)
        {
            for (Type type = GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    // Only a field holding a single Object or an Object[] is redirected. Objects
                    // held in a List still point at the originals, unlike Unity, which remaps
                    // references inside serialized lists as well.
                    if (value is Object o && copies.TryGetValue(o, out Object copy))
                        field.SetValue(this, copy);
                    else if (value is Object[] array)
                    {
                        var arrayCopy = (Object[])array.Clone();
                        for (int i = 0; i < arrayCopy.Length; i++)
                            if ((object)arrayCopy[i] != null && copies.TryGetValue(arrayCopy[i], out Object element)) arrayCopy[i] = element;
                        field.SetValue(this, arrayCopy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started;

        internal void ResetCopy()
        {
            coroutines = new List<Coroutine>();
            awoken = started = false;
        }

        // Runs the routine to its first yield at once, as Unity does; an inactive object starts none.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            Host.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutine.routine == routine) coroutine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray()) coroutine.Stop();
        }
    }

    // Positions and scales only: the game never rotates what it positions.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; set; }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Divide(value - parent.position, parent.lossyScale);
        }

        public Transform parent
        {
            get => parentTransform == null || parentTransform.destroyed ? null : parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position and scale, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            localScale = newParent == null ? worldScale : Vector3.Divide(worldScale, newParent.lossyScale);
        }
    }
}
