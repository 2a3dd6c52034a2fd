// Stand-in for Unity's object model (UnityEngine): Object with Unity's null rules, GameObject,
// Component, Behaviour, MonoBehaviour with coroutines, Transform and RectTransform. Every object's
// transform is a RectTransform, anchored at a point of its parent, its centre unless values say
// otherwise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every GameObject holds its transform as component 0 and joins the active scene when made.
    /// Lifecycle messages go through Engine: AddComponent on an active object awakens a behaviour
    /// at once, and SetActive and SetParent run Activate or Deactivate down the tree. The flags
    /// _awoken, _onEnabled and _started keep Awake, OnEnable and Start from being sent twice.
    /// Instantiate only rebuilds objects that carry a _prefab factory, or copies a Material, and a
    /// placeholder object supplies a blank component on GetComponent.
    /// </summary>
    public class Object
    {
        internal bool _destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a), aliveB = Alive(b);
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target) =>
            Engine.MoveToScene(((target as Component)?.gameObject ?? target as GameObject).transform.root.gameObject, Engine.PersistentScene);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.Find(typeof(T))).OfType<T>().FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is Material material)
            {
                return new Material(material);
            }

            var source = (original as Component)?.gameObject ?? original as GameObject;
            if (source?._prefab == null)
            {
                throw new NotSupportedException("only placeholders and materials are instantiated here");
            }

            var copy = source._prefab();
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                Engine.MoveToScene(copy, Engine.ActiveScene);
            }

            copy.SetActive(true);
            return original is Component ? copy.Find(original.GetType()) : copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _placeholder;
        internal Func<GameObject> _prefab;
        internal Engine.SceneData _scene;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new RectTransform());
            Engine.MoveToScene(this, Engine.ActiveScene);
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject._scene);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            _activeSelf = value;
            if (value)
            {
                Engine.Activate(this);
            }
            else
            {
                Engine.Deactivate(this);
            }
        }

        private void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in Engine.Required(type))
            {
                if (Find(required) == null)
                {
                    AddComponent(required);
                }
            }

            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }

            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Awaken(component);
            }

            return component;
        }

        internal Component Find(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        internal IEnumerable<T> FindAll<T>() => _components.Where(c => !c._destroyed).OfType<T>();

        /// <summary>On a placeholder a missing component is supplied blank.</summary>
        public Component GetComponent(Type type)
        {
            var found = Find(type);
            if (found == null && _placeholder && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
            {
                found = AddComponent(type);
                Placeholder.FillAll(this, 0);
            }

            return found;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T found ? found : default;

        /// <summary>Only the components the object holds; nothing is supplied.</summary>
        public T[] GetComponents<T>() => FindAll<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            var found = FindInChildren(typeof(T));
            // When no active object in the tree holds one, this falls back to the object's own
            // GetComponent, which on a placeholder adds a blank component where Unity would give
            // null.
            return found is T result ? result : GetComponent<T>();
        }

        private Component FindInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }

            return Find(type) ?? transform._children.Select(child => child.gameObject.FindInChildren(type)).FirstOrDefault(c => c != null);
        }

        /// <summary>The first active object whose path ends with the given path, e.g. "Cat/_button".</summary>
        public static GameObject Find(string path) =>
            Engine.AllObjects().FirstOrDefault(go => go.activeInHierarchy && ("/" + Engine.PathOf(go)).EndsWith("/" + path));
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _filled;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool _awoken, _started, _onEnabled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value && _awoken && !_onEnabled && gameObject.activeInHierarchy)
                {
                    _onEnabled = true;
                    Engine.Send(this, "OnEnable");
                }
                else if (!value)
                {
                    // Unity sends OnDisable when a behaviour is disabled; this stub sends nothing
                    // and only clears the flag.
                    _onEnabled = false;
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && gameObject.activeInHierarchy;
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal object Waiting;
        internal float Due;
        internal int Frame = -1;
        internal bool Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine();
            coroutine.Routines.Push(routine);
            _coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Done = true;
            }
        }

        public void StopAllCoroutines() => _coroutines.ForEach(c => c.Done = true);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value.x, value.y, value.z); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Matrix4x4 localToWorldMatrix =>
            new Matrix4x4(TransformVector(Vector3.right), TransformVector(Vector3.up), TransformVector(Vector3.forward));

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(_localRotation) * ((_parent == null ? point : _parent.InverseTransformPoint(point)) - _localPosition);
            return Divide(local, _localScale);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            var local = _localRotation * Vector3.Scale(_localScale, vector);
            return _parent == null ? local : _parent.TransformVector(local);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void Rotate(float xAngle, float yAngle, float zAngle) => _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            var worldRotation = rotation;
            var scene = root.gameObject._scene ?? Engine.ActiveScene;

            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            else
            {
                Engine.MoveToScene(gameObject, null);
            }

            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
            else
            {
                Engine.MoveToScene(gameObject, scene);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                _localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }

            if (gameObject.activeInHierarchy)
            {
                Engine.Activate(gameObject);
            }
        }
    }

    /// <summary>Its pivot in the middle, anchored at a point of its parent.</summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta;

        /// <summary>A point anchor: both are the same point of the parent's rect, (0.5, 0.5) its centre.</summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Measured from the anchor.</summary>
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorOffset;
            set
            {
                var position = value + AnchorOffset;
                localPosition = new Vector3(position.x, position.y, localPosition.z);
            }
        }

        private Vector2 AnchorOffset => parent is RectTransform rect
            ? new Vector2((anchorMin.x - 0.5f) * rect.sizeDelta.x, (anchorMin.y - 0.5f) * rect.sizeDelta.y)
            : Vector2.zero;

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set
            {
                if (_sizeDelta == value)
                {
                    return;
                }

                _sizeDelta = value;
                foreach (var behaviour in gameObject.FindAll<Behaviour>().Where(b => b._awoken).ToList())
                {
                    Engine.Send(behaviour, "OnRectTransformDimensionsChange");
                }
            }
        }

        public Rect rect => new Rect(-_sizeDelta.x / 2f, -_sizeDelta.y / 2f, _sizeDelta.x, _sizeDelta.y);

        public Vector2 offsetMax
        {
            get => anchoredPosition + _sizeDelta / 2f;
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += offset / 2f;
            }
        }
    }
}
