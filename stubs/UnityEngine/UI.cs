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
    /// <summary>
    /// Lays out the active children of its object every frame in rows of constraintCount cells of
    /// cellSize, left to right and top to bottom from the top of its rect, the rows centred.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; }
        public int constraintCount { get; set; }

        private void Update()
        {
            var top = ((RectTransform)transform).rect.yMax;
            var cells = Enumerable.Range(0, transform.childCount).Select(transform.GetChild).Where(c => c.gameObject.activeSelf).ToList();
            for (var i = 0; i < cells.Count; i++)
            {
                var column = i % constraintCount - (constraintCount - 1) / 2f;
                cells[i].localPosition = new Vector3(column * cellSize.x, top - (i / constraintCount + 0.5f) * cellSize.y, cells[i].localPosition.z);
            }
        }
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
