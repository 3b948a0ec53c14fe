// Stand-in for the Unity engine's core: objects, components, transforms and the value types the plug-in uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        public virtual string name { get; set; } = "";

        /// <summary>A destroyed object tests false, as in the engine.</summary>
        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        /// <summary>Immediate here: a GameObject goes with its children and components, detached from its parent.</summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed() { }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new();
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Component types other than RectTransform are ignored in this stub, unlike Unity,
            // which adds a component of each type listed.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            // Only Awake is sent in this stub; Unity also sends OnEnable to an enabled behaviour
            // on an active object, and later Start.
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>The first activation sends Awake to every behaviour below that has not had it.</summary>
        public void SetActive(bool value)
        {
            // Unity sends OnEnable and OnDisable when activation changes; this stub sends neither,
            // and deactivating only clears the flag.
            active = value;
            if (activeInHierarchy)
                WakeTree();
        }

        private void WakeTree()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                behaviour.Wake();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf)
                    transform.GetChild(i).gameObject.WakeTree();
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void Detach(Component component) => components.Remove(component);

        internal override void OnDestroyed()
        {
            transform.SetParent(null, false);
            while (transform.childCount > 0)
                Destroy(transform.GetChild(0).gameObject);
            foreach (Component component in components.ToArray())
                Destroy(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found)
                    return found;
            }
            return null;
        }

        internal override void OnDestroyed()
        {
            gameObject.Detach(this);
            // This stub sends OnDestroy even to a behaviour that never had Awake, while Unity
            // calls it only on objects that were once active.
            if (this is MonoBehaviour behaviour)
                behaviour.Send("OnDestroy");
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub: Unity sends OnEnable or OnDisable when it changes on an
        /// active object.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awake;

        internal void Wake()
        {
            if (awake)
                return;
            awake = true;
            Send("Awake");
        }

        /// <summary>Calls the most derived method of that name, private ones included, as the engine's messages do.</summary>
        internal void Send(string message)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A path of child names separated by '/', as in the engine.</summary>
        public Transform Find(string path) =>
            path.Split('/').Aggregate(this, (found, childName) => found?.children.Find(child => child.name == childName));

        /// <summary>Local values are kept either way: nothing here places objects in the world.</summary>
        public void SetParent(Transform value, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        /// <summary>
        /// Only positions are added up here, so rotation and scale never apply, unlike Unity's
        /// TransformPoint.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 local = position + (Vector3)LocalPosition;
            return parent ? parent.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 position) => position - TransformPoint(Vector3.zero);

        /// <summary>Where this object's origin lies in its parent's space.</summary>
        internal virtual Vector2 LocalPosition => Vector2.zero;
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot = new(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get => offsetMax - offsetMin;
            set => Place(anchoredPosition, value);
        }

        public Vector2 anchoredPosition
        {
            get => offsetMin + Vector2.Scale(sizeDelta, pivot);
            set => Place(value, sizeDelta);
        }

        /// <summary>The rect in local space, around the pivot, from the parent's size and the anchors.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-Vector2.Scale(size, pivot), size);
            }
        }

        private Rect ParentRect => parent is RectTransform rectParent ? rectParent.rect : default;

        internal override Vector2 LocalPosition
        {
            get
            {
                Rect parentRect = ParentRect;
                Rect own = rect;
                return parentRect.min + Vector2.Scale(parentRect.size, anchorMin) + offsetMin + Vector2.Scale(own.size, pivot);
            }
        }

        private void Place(Vector2 position, Vector2 size)
        {
            offsetMin = position - Vector2.Scale(size, pivot);
            offsetMax = offsetMin + size;
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingLayerID;
        public int sortingOrder;
        public AdditionalCanvasShaderChannels additionalShaderChannels;

        /// <summary>The topmost canvas above this one, or this one.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t; t = t.parent)
                {
                    Canvas found = t.GetComponent<Canvas>();
                    if (found)
                        root = found;
                }
                return root;
            }
        }
    }

    public enum AdditionalCanvasShaderChannels
    {
        /// <summary>
        /// Only None exists in this stub; Unity's enum also has flags for extra texture
        /// coordinates, normals and tangents.
        /// </summary>
        None
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);
        public static Vector2 one => new(1f, 1f);
        public static Vector2 left => new(-1f, 0f);
        public static Vector2 right => new(1f, 0f);
        public static Vector2 down => new(0f, -1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        /// <summary>
        /// Unity returns zero below a tiny magnitude threshold; this stub does so only for exactly
        /// zero.
        /// </summary>
        public Vector2 normalized => magnitude > 0f ? this * (1f / magnitude) : zero;

        /// <summary>Turned a quarter counter-clockwise.</summary>
        public static Vector2 Perpendicular(Vector2 direction) => new(-direction.y, direction.x);

        public static Vector2 Scale(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Rect
    {
        public Rect(Vector2 position, Vector2 size)
        {
            min = position;
            this.size = size;
        }

        public Vector2 min { get; }
        public Vector2 size { get; }
        public Vector2 max => min + size;
        public Vector2 center => min + size * 0.5f;
        public float width => size.x;
        public float height => size.y;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new(0f, 0f, 0f, 0f);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }
}
