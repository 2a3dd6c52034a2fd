// Stand-in for Unity's player loop (UnityEngine) and its scenes (UnityEngine.SceneManagement): the
// host boots it, runs frames at 60 a second and shuts it down. Messages (Awake, OnEnable, Start,
// Update, OnDestroy, OnApplicationPause, OnApplicationQuit, OnRectTransformDimensionsChange,
// OnValidate) are found by name, private ones too, as Unity does; an exception in one is logged and
// the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the run's shared state: the scene list, every awoken behaviour, pending delayed
    /// destroys and a cache of message methods keyed by type, name and argument count. The object
    /// classes reach this state through Awaken, Activate, Send and MoveToScene, and Boot opens the
    /// scene that new GameObjects join. Each Frame sends Start to behaviours not yet started and
    /// Update to started ones, then resumes coroutines not already stepped this frame. It then
    /// advances the clock and frame count, runs the destroys now due and drops destroyed
    /// behaviours. Unlike Unity's loop, LateUpdate and FixedUpdate are never sent.
    /// </summary>
    public static class Engine
    {
        internal sealed class SceneData
        {
            internal string Name;
            internal readonly List<GameObject> Roots = new List<GameObject>();
        }

        private static readonly List<SceneData> _scenes = new List<SceneData>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<(Object target, float due)> _destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static SceneData _persistentScene;

        /// <summary>Stand-ins clear their static state here when a new run boots.</summary>
        internal static event Action Resetting;

        internal static SceneData ActiveScene { get; private set; }
        internal static IReadOnlyList<SceneData> Scenes => _scenes;

        internal static SceneData PersistentScene => _persistentScene ??= NewScene("DontDestroyOnLoad");

        /// <summary>Set by Application.Quit; the host stops at the end of the command.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Ends any earlier run and opens the first scene, empty, for the host's first object.</summary>
        public static void Boot()
        {
            Shutdown();
            Resetting?.Invoke();
            Time.time = 0f;
            Time.frameCount = 0;
            QuitRequested = false;
            ActiveScene = NewScene("Main");
        }

        /// <summary>Quits as a phone's player does: the app pauses, OnApplicationQuit, then every object is destroyed.</summary>
        public static void Shutdown()
        {
            if (_scenes.Count == 0)
            {
                return;
            }

            Pause(true);
            Broadcast("OnApplicationQuit");
            foreach (var root in _scenes.SelectMany(s => s.Roots).ToList())
            {
                DestroyNow(root);
            }

            _scenes.Clear();
            _behaviours.Clear();
            _destroys.Clear();
            _persistentScene = null;
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void Run(float seconds)
        {
            for (var frames = (int)Math.Round(seconds * 60f); frames > 0 && !QuitRequested; frames--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            var behaviours = _behaviours.ToArray();
            foreach (var behaviour in behaviours.Where(b => !b._started && b.isActiveAndEnabled))
            {
                behaviour._started = true;
                Send(behaviour, "Start");
            }

            foreach (var behaviour in behaviours.Where(b => b._started && b.isActiveAndEnabled))
            {
                Send(behaviour, "Update");
            }

            foreach (var mono in behaviours.OfType<MonoBehaviour>().Where(m => m._coroutines.Count > 0))
            {
                foreach (var coroutine in mono._coroutines.ToArray())
                {
                    if (mono._destroyed || !mono.gameObject.activeInHierarchy)
                    {
                        coroutine.Done = true;
                    }
                    else if (coroutine.Frame < Time.frameCount)
                    {
                        Step(coroutine);
                    }
                }

                mono._coroutines.RemoveAll(c => c.Done);
            }

            Input.EndFrame();
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (var destroy in _destroys.Where(d => d.due <= Time.time).ToList())
            {
                _destroys.Remove(destroy);
                DestroyNow(destroy.target);
            }

            _behaviours.RemoveAll(b => b._destroyed);
        }

        internal static void Step(Coroutine coroutine)
        {
            coroutine.Frame = Time.frameCount;
            while (!coroutine.Done)
            {
                if (Time.time < coroutine.Due || coroutine.Waiting is Coroutine { Done: false })
                {
                    return;
                }

                var routine = coroutine.Routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    coroutine.Done = true;
                    return;
                }

                if (!moved)
                {
                    coroutine.Routines.Pop();
                    coroutine.Done = coroutine.Routines.Count == 0;
                    continue;
                }

                coroutine.Waiting = routine.Current;
                switch (routine.Current)
                {
                    case IEnumerator nested:
                        coroutine.Routines.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        coroutine.Due = Time.time + wait.Seconds;
                        break;
                }

                return;
            }
        }

        internal static void Destroy(Object target, float delay)
        {
            if (Object.Alive(target))
            {
                _destroys.Add((target, Time.time + delay));
            }
        }

        private static void DestroyNow(Object target)
        {
            if (!Object.Alive(target))
            {
                return;
            }

            if (target is GameObject go)
            {
                // Unity sends OnDisable before OnDestroy to enabled behaviours; this stub sends
                // only OnDestroy.
                foreach (var behaviour in go.FindAll<Behaviour>().Where(b => b._awoken).ToList())
                {
                    Send(behaviour, "OnDestroy");
                }

                go._components.ForEach(c => c._destroyed = true);
                foreach (var child in go.transform._children.ToList())
                {
                    DestroyNow(child.gameObject);
                }

                go.transform._parent?._children.Remove(go.transform);
                MoveToScene(go, null);
            }
            else if (target is Component component)
            {
                if (component is Behaviour { _awoken: true } behaviour)
                {
                    Send(behaviour, "OnDestroy");
                }

                component.gameObject._components.Remove(component);
            }

            target._destroyed = true;
        }

        internal static void Awaken(Component component)
        {
            if (!(component is Behaviour behaviour) || behaviour._awoken)
            {
                return;
            }

            behaviour._awoken = true;
            _behaviours.Add(behaviour);
            Send(behaviour, "Awake");
            if (behaviour.enabled && !behaviour._onEnabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour._onEnabled = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }

            foreach (var component in go._components.ToList())
            {
                if (component is Behaviour { _awoken: true, _onEnabled: false, enabled: true } behaviour)
                {
                    behaviour._onEnabled = true;
                    Send(behaviour, "OnEnable");
                }
                else
                {
                    Awaken(component);
                }
            }

            foreach (var child in go.transform._children.ToList())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var behaviour in go.FindAll<Behaviour>())
            {
                // Unity sends OnDisable when an object is deactivated; this stub sends nothing and
                // only clears the flag, so a later Activate sends OnEnable again.
                behaviour._onEnabled = false;
            }

            foreach (var child in go.transform._children)
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in _behaviours.Where(b => b.isActiveAndEnabled).ToArray())
            {
                Send(behaviour, message, args);
            }
        }

        internal static void Send(Behaviour behaviour, string message, params object[] args)
        {
            var type = behaviour.GetType();
            if (!_messages.TryGetValue((type, message, args.Length), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }

                _messages[(type, message, args.Length)] = method;
            }

            try
            {
                method?.Invoke(behaviour, args);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        internal static Type[] Required(Type type) =>
            type.GetCustomAttributes<RequireComponent>(true).SelectMany(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }).Where(t => t != null).ToArray();

        internal static SceneData NewScene(string name)
        {
            var scene = new SceneData { Name = name };
            _scenes.Add(scene);
            return scene;
        }

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            root._scene?.Roots.Remove(root);
            root._scene = scene;
            scene?.Roots.Add(root);
        }

        internal static IEnumerable<GameObject> AllObjects() => _scenes.ToList().SelectMany(s => s.Roots.ToList()).SelectMany(Tree);

        private static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform._children.ToList().SelectMany(child => Tree(child.gameObject)));

        internal static string PathOf(GameObject go) =>
            go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        /// <summary>The scene named X is built with a root object holding the component class named X.</summary>
        internal static SceneData LoadScene(string name)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract);
            var root = Placeholder.Build(type, name, "Scenes/" + name);
            var scene = NewScene(name);
            MoveToScene(root, scene);
            root.SetActive(true);
            return scene;
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (var root in scene.Roots)
            {
                Destroy(root, 0f);
            }

            _scenes.Remove(scene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly Engine.SceneData Data;

        internal Scene(Engine.SceneData data) { Data = data; }

        public string name => Data?.Name;

        public GameObject[] GetRootGameObjects() => Data?.Roots.ToArray() ?? new GameObject[0];

        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public override bool Equals(object obj) => obj is Scene other && other.Data == Data;
        public override int GetHashCode() => Data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.Scenes.Count;

        public static Scene GetSceneAt(int index) => new Scene(Engine.Scenes[index]);

        /// <summary>Loads at once, additively, and hands back the loaded scene.</summary>
        public static Scene LoadScene(string sceneName) => new Scene(Engine.LoadScene(sceneName));

        /// <summary>
        /// Unity returns an AsyncOperation and unloads over later frames; here nothing is returned,
        /// the scene leaves the list at once, and its roots are destroyed at the end of the current
        /// or next Frame.
        /// </summary>
        public static void UnloadSceneAsync(Scene scene) => Engine.UnloadScene(scene.Data);

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => Engine.MoveToScene(go, scene.Data);
    }
}
