// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and transforms,
// written from the game's own calls. It is not the engine; see STANDIN.md and the README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so a destroyed object does not equal null here, unlike
        /// the engine, whose Equals treats a destroyed object as null just as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives the bare name, unlike the engine, whose ToString also appends the object's type in
        /// brackets.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
                Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                            return c;
            return null;
        }

        // Copies the whole tree; references inside it point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map);
            foreach (Object made in new List<Object>(map.Values))
                Remap(made, map);
            copy.transform.parentTransform = null;
            copy.name = source.name + "(Clone)";
            Engine.roots.Add(copy);
            Engine.Refresh(copy);
            return (T)map[original];
        }

        internal Object Clone() { return (Object)MemberwiseClone(); }

        static void Remap(Object made, Dictionary<Object, Object> map)
        {
            for (Type t = made.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(made);
                    if (value is Object o)
                        f.SetValue(made, map.TryGetValue(o, out Object m) ? m : o);
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            copy.SetValue(MapItem(copy.GetValue(i), map), i);
                        f.SetValue(made, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                            copy.Add(MapItem(item, map));
                        f.SetValue(made, copy);
                    }
                    else if (value is Events.UnityEvent unityEvent)
                        f.SetValue(made, unityEvent.Copy(map));
                }
            }
        }

        internal static object MapItem(object item, Dictionary<Object, Object> map)
        {
            return item is Object o && map.TryGetValue(o, out Object m) ? m : item;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool inactive, prefab, keep, wasActive;
        RectTransform rect;

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject made here gets a RectTransform, unlike the engine, where a new
            // GameObject gets a plain Transform.
            rect = new RectTransform();
            rect.gameObject = this;
            components.Add(rect);
            Engine.roots.Add(this);
            Engine.Refresh(this);
        }

        public Transform transform { get { return rect; } }
        public bool activeSelf { get { return !inactive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (inactive || destroyed)
                    return false;
                return (object)rect.parentTransform != null ? rect.parentTransform.gameObject.activeInHierarchy : !prefab;
            }
        }

        public void SetActive(bool value)
        {
            inactive = !value;
            Engine.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name only, unlike the engine, which also accepts a slash-separated
            // path.
            foreach (GameObject go in Engine.SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // A component type without a parameterless constructor is still made, as the engine does.
        public Component AddComponent(Type type)
        {
            Component c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(type, true)
                : (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.gameObject = this;
            components.Add(c);
            Engine.version++;
            if (wasActive)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in rect.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            GameObject go = (GameObject)Clone();
            go.prefab = go.keep = go.wasActive = false;
            map[this] = go;
            foreach (Component c in components)
            {
                Component made = (Component)c.Clone();
                if (made is MonoBehaviour b)
                    b.awoken = b.started = false;
                map[c] = made;
            }
            foreach (Transform child in rect.children)
                child.gameObject.CopyTree(map);
            go.rect = (RectTransform)map[rect];
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool disabled;

        public bool enabled { get { return !disabled; } set { disabled = !value; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal string name;
        internal double resumeTime;
        internal int resumeFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.Run(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        // Finds the method by name, private ones too; parameters not given take their defaults.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = (i == 0 && value != null) ? value : parameters[i].DefaultValue;
            return Engine.Run(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine routine in Engine.routines)
                if (routine.owner == this && routine.name == methodName)
                    routine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Run(this, InvokeLater(methodName, time), null);
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.FindMethod(GetType(), methodName).Invoke(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // Only parent positions are added, and parent scale and eulerAngles are ignored,
            // unlike the engine, which applies the parent's full rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Keeps the world position.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else
                Engine.roots.Add(gameObject);
            position = world;
            Engine.Refresh(gameObject);
        }

        public Transform Find(string childName)
        {
            // Searches direct children by exact name only, unlike the engine, which also accepts a
            // slash-separated path.
            foreach (Transform child in children)
                if (child.gameObject.name == childName)
                    return child;
            return null;
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike the engine, where a root can also be
            // reordered among the scene's roots.
            if (parentTransform == null)
                return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
            Engine.version++;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // This is just localPosition's x and y, with anchors and pivot ignored, unlike the
            // engine, where anchoredPosition depends on them.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
