// Stand-in for Unity's Resources (UnityEngine) and the prefabs and scenes that the game's art and
// layout would fill. Text comes from the Resources folder beside the program (src/Resources);
// everything else is a blank placeholder: a component type gets an object holding it, its
// [RequireComponent]s and a child for each serialized component field, recursively.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        internal static string ReadText(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : File.ReadAllText(file);
        }

        /// <summary>
        /// Unity's untyped Load gives null when no asset sits at the path; this stub instead falls
        /// back to a placeholder GameObject for any path without a text file.
        /// </summary>
        public static Object Load(string path) => Load(path, ReadText(path) != null ? typeof(TextAsset) : typeof(GameObject));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Loaded once a path and type, as Unity keeps a loaded asset.</summary>
        private static Object Load(string path, Type type)
        {
            if (!_loaded.TryGetValue((path, type), out var asset))
            {
                _loaded[(path, type)] = asset = Create(path, type);
            }

            return asset;
        }

        private static Object Create(string path, Type type)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                var text = ReadText(path);
                return text == null ? null : new TextAsset { name = name, text = text };
            }

            // Where Unity returns null for a missing prefab or component asset, this stub always
            // builds a placeholder, so loading a path with nothing behind it still succeeds here.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var component = type == typeof(GameObject) ? null : type;
                var prefab = Placeholder.Build(component, string.IsNullOrEmpty(name) ? type.Name : name, path);
                prefab._prefab = () => Placeholder.Build(component, prefab.name, path);
                return component == null ? prefab : prefab.Find(type);
            }

            // Other Object types come back as a blank instance rather than the null Unity gives
            // when no such asset exists.
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
    }

    internal static class Placeholder
    {
        private const int MaxDepth = 8;

        /// <summary>Builds an inactive root that belongs to no scene yet, with the values given at the path.</summary>
        internal static GameObject Build(Type type, string name, string valuesPath)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            Engine.MoveToScene(root, null);
            root._placeholder = true;
            if (type != null)
            {
                root.AddComponent(type);
            }

            FillAll(root, 0);
            ApplyValues(root, valuesPath);
            return root;
        }

        internal static void FillAll(GameObject go, int depth)
        {
            for (var i = 0; i < go._components.Count; i++)
            {
                var component = go._components[i];
                if (!component._filled)
                {
                    component._filled = true;
                    Fill(component, depth);
                    if (component is Behaviour behaviour)
                    {
                        Engine.Send(behaviour, "OnValidate");
                    }
                }
            }
        }

        private static void Fill(Component component, int depth)
        {
            var built = new List<(GameObject owner, Type type)>();
            foreach (var field in SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                object value;
                if (type == typeof(GameObject))
                {
                    value = Child(component.gameObject, field.Name);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    value = ComponentFor(component.gameObject, type, field.Name, built, depth);
                }
                else if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
                {
                    var array = Array.CreateInstance(type.GetElementType(), 1);
                    array.SetValue(ComponentFor(component.gameObject, type.GetElementType(), field.Name, built, depth), 0);
                    value = array;
                }
                else if (type == typeof(UnityEvent) || typeof(Object).IsAssignableFrom(type) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    value = field.GetValue(component) ?? Activator.CreateInstance(type, true);
                    if (value is Object blank && blank.name == null)
                    {
                        blank.name = field.Name;
                    }
                }
                else
                {
                    continue;
                }

                field.SetValue(component, value);
            }
        }

        /// <summary>
        /// A component the object already holds serves its field; a type that requires the component
        /// built for an earlier field joins that object; anything else gets a child of the field's name.
        /// </summary>
        private static Component ComponentFor(GameObject go, Type type, string name, List<(GameObject owner, Type type)> built, int depth)
        {
            var own = typeof(Transform).IsAssignableFrom(type) ? null : go.Find(type);
            if (own != null)
            {
                return own;
            }

            var required = Engine.Required(type);
            var target = built.FirstOrDefault(b => required.Any(r => r.IsAssignableFrom(b.type))).owner ?? Child(go, name);
            built.Add((target, type));
            var component = target.AddComponent(type);
            if (depth < MaxDepth)
            {
                FillAll(target, depth + 1);
            }

            return component;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child._placeholder = true;
            return child;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            if (type == typeof(MonoBehaviour) || type == typeof(Component) || type == null)
            {
                return Enumerable.Empty<FieldInfo>();
            }

            return SerializedFields(type.BaseType).Concat(type
                .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField))));
        }

        /// <summary>
        /// The values that a scene or prefab gives its objects, from its path in Resources: an object
        /// path under the root ("" for the root), then "active" or a component member and its value;
        /// a component field given an object path refers to that object's component of its type.
        /// </summary>
        private static void ApplyValues(GameObject root, string path)
        {
            var text = path == null ? null : Resources.ReadText(path);
            if (text == null)
            {
                return;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            GameObject At(string objectPath) => objectPath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Aggregate(root.transform, (t, part) => t._children.First(c => c.name == part)).gameObject;
            foreach (var entry in JObject.Parse(text).Properties())
            {
                var target = At(entry.Name);
                foreach (var value in ((JObject)entry.Value).Properties())
                {
                    if (value.Name == "active")
                    {
                        target.SetActive(value.Value.ToObject<bool>());
                    }

                    object Value(Type type) => value.Value.Type == JTokenType.String && typeof(Component).IsAssignableFrom(type)
                        ? At((string)value.Value).GetComponent(type)
                        : value.Value.ToObject(type);
                    foreach (var component in target._components)
                    {
                        var field = component.GetType().GetField(value.Name, flags);
                        var property = component.GetType().GetProperty(value.Name, flags);
                        field?.SetValue(component, Value(field.FieldType));
                        property?.SetValue(component, Value(property.PropertyType));
                    }
                }
            }
        }
    }
}
