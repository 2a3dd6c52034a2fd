/*
 * Builds a draggable puzzle piece from one PolygonData triangle. Init recentres the corners,
 * builds the coloured mesh, a translucent shadow copy, the number label, a circle collider and a
 * TransformGesture, and then shrinks the piece to belt scale. While BindPosition is true, each
 * frame eases the piece toward Position and belt scale, so callers clear BindPosition to drag it
 * and set it again to send the piece home. The shadow switch is static, so one call turns every
 * piece's shadow on or off at its next Update.
 */
using System.Linq;
using TouchScript.Gestures;
using Tween;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// A piece on the belt: its triangle around its incenter, its number, a shadow, its collider and
    /// the gesture that drags it. While BindPosition is set it glides back to its belt place.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class Polygon : MonoBehaviour
    {
        public static readonly Vector3 ZERO_POSITION = new Vector3(0f, 0f, -1f);

        private const float BELT_SCALE = 0.4f;
        private const float GLIDE = 0.2f;
        /// <summary>
        /// A z of 1 puts the shadow behind the piece. x and y are in the piece's local units, so at
        /// belt scale they shift the shadow by 2.4.
        /// </summary>
        private static readonly Vector3 SHADOW_OFFSET = new Vector3(6f, -6f, 1f);
        private static readonly Color SHADOW_COLOR = new Color(0f, 0f, 0f, 0.3f);

        private static bool _globalShadow = true;

        private GameObject _shadow;
        private bool _shone;

        public int Idx { get; private set; }
        public Vector3 Position { get; set; }
        public bool BindPosition { get; set; }
        public TransformGesture Gesture { get; private set; }
        public Collider2D Collider { get; private set; }
        public float LeftScaledWidth { get; private set; }
        public float RightScaledWidth { get; private set; }

        public static void SetGlobalShadow(bool on)
        {
            _globalShadow = on;
        }

        public void Init(PolygonData data, NumbersFontManager fontManager)
        {
            Idx = data.Idx;
            var corners = data.Vertices.ToList();
            // Everything below is built from these moved corners, so the mesh, shadow, collider
            // radius and belt widths all share one origin.
            corners.MoveToIncenter();

            var mesh = new Mesh { vertices = corners.ToArray(), triangles = new[] { 0, 1, 2 }, colors = Enumerable.Repeat(data.Color, 3).ToArray() };
            GetComponent<MeshFilter>().sharedMesh = mesh;

            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(transform, false);
            _shadow.transform.localPosition = SHADOW_OFFSET;
            _shadow.AddComponent<MeshRenderer>();
            // The shadow reuses the vertices and triangle but has its own colours, so it needs its
            // own mesh.
            _shadow.AddComponent<MeshFilter>().mesh = new Mesh { vertices = mesh.vertices, triangles = mesh.triangles, colors = Enumerable.Repeat(SHADOW_COLOR, 3).ToArray() };

            fontManager.AddNumber(transform, data, Vector3.back);

            var collider = gameObject.AddComponent<CircleCollider2D>();
            // The radius is the farthest corner's distance from the origin, so the circle covers
            // the whole triangle.
            collider.radius = corners.Max(corner => corner.magnitude);
            Collider = collider;
            Gesture = gameObject.AddComponent<TransformGesture>();

            // These are the extents to the left and right of the origin at belt scale, both
            // positive. Example: corners at x -10 and 15 give 4 and 6.
            LeftScaledWidth = -corners.Min(corner => corner.x) * BELT_SCALE;
            RightScaledWidth = corners.Max(corner => corner.x) * BELT_SCALE;
            transform.localScale = Vector3.one * BELT_SCALE;
            Position = ZERO_POSITION;
            BindPosition = true;
        }

        /// <summary>
        /// A new piece shines once, after the delay.
        /// </summary>
        public void PlanShiningIfNeed(float delay = 0f)
        {
            // _shone is set before the delay, so a second call while the first glare is still
            // waiting does not plan another one.
            if (_shone)
            {
                return;
            }

            _shone = true;
            // The lambda reads transform.position when it runs, so the glare appears where the
            // piece is after the delay.
            transform.RunTween(new Sequence(new Delay(delay), new InvokeAction(() => PolygonGlare.Create(transform, this, transform.position))));
        }

        /// <summary>
        /// A copy of an effect prefab over this piece, drawing the piece's triangle.
        /// </summary>
        public T CreateEffect<T>(string prefab, Transform parent, Vector3 position) where T : MonoBehaviour
        {
            var effect = Instantiate(Resources.Load<T>(prefab), parent);
            effect.transform.position = position;
            // The effect's first child renderer gets this piece's mesh object itself, not a copy.
            effect.GetComponentInChildren<MeshRenderer>().GetComponent<MeshFilter>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
            return effect;
        }

        private void Update()
        {
            // Applied every frame, so SetGlobalShadow reaches all pieces without keeping a list of
            // them.
            _shadow.SetActive(_globalShadow);
            if (BindPosition)
            {
                // Each frame covers 20% of the remaining distance, so the glide slows as it nears
                // the target. Example: from 100 toward 0 it goes 80, 64, 51.2. The rate is per
                // frame, not per second.
                transform.localPosition = Vector3.Lerp(transform.localPosition, Position, GLIDE);
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * BELT_SCALE, GLIDE);
            }
        }
    }
}
