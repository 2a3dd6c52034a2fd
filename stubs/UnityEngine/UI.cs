// Stand-in for Unity's UI and services namespaces that the game names (UnityEngine.EventSystems,
// UnityEngine.Events, UnityEngine.UI, UnityEngine.Analytics, UnityEngine.Assertions,
// UnityEngine.Serialization), with only what it calls; analytics events are printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>Nothing in the game adds listeners, so invoking reaches no one.</summary>
    public class UnityEvent
    {
        public void Invoke()
        {
        }

        public void RemoveAllListeners()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; }
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null) =>
            Debug.Log($"Analytics: {customEventName}" + (eventData == null ? string.Empty : " {" + string.Join(", ", eventData.Select(p => $"{p.Key}: {p.Value}")) + "}"));
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal static class Assert
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal sealed class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
