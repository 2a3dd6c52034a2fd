/*
 * Turns an artwork mesh into a picture of separate triangles whose colours show progress.
 * Postprocess scales the mesh and splits it into PolygonData, optionally adds wireframe edges and
 * number labels, and paints everything as filled. ApplyProgress and FillPolygon decide which
 * triangles count as filled (progress of at least 1). Paint then rewrites all vertex colours and
 * hides the numbers of filled triangles. InvokeWave runs a coroutine that repaints every frame
 * with a ring of whitening moving outward from one triangle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// An artwork's picture: filled polygons in their colours, empty ones in EmptyColor, with an
    /// optional wireframe and numbers on the empty ones.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class Puzzle : MonoBehaviour
    {
        private const float WAVE_SPEED = 1500f;
        private const float WAVE_WIDTH = 150f;

        public Mesh Mesh;
        public Color EmptyColor = Palette.WhiteTransparent;

        private PolygonData[] _polygons = new PolygonData[0];
        /// <summary>
        /// These stay empty until Postprocess. _numbers stays empty without a font manager, and
        /// Paint then skips the labels.
        /// </summary>
        private TextLabel[] _numbers = new TextLabel[0];
        private float[] _progress = new float[0];
        private Coroutine _wave;

        public int Filled
        {
            // Only full progress counts as filled; 0.99 still counts as empty.
            get { return _progress.Count(p => p >= 1f); }
        }

        public bool IsFullyPainted
        {
            get { return Filled == _progress.Length; }
        }

        /// <summary>
        /// Fits the mesh into size around the centre and splits it into one polygon a triangle. The
        /// whole picture shows until a progress is applied.
        /// </summary>
        public void Postprocess(Vector2 size, Action<PolygonData[]> onPolygons = null, bool wireframe = false, NumbersFontManager fontManager = null)
        {
            var vertices = Mesh.vertices.ToList();
            // The fit treats the origin as the picture's centre: width and height are twice the
            // farthest x and y from it.
            vertices.OptimizeCenter();
            var width = vertices.Max(v => Mathf.Abs(v.x)) * 2f;
            var height = vertices.Max(v => Mathf.Abs(v.y)) * 2f;
            // A uniform scale that fits both sides. Example: a 200x100 mesh in a 300x300 size
            // gives min(1.5, 3) = 1.5.
            var scale = Mathf.Min(size.x / width, size.y / height);

            var triangles = Mesh.triangles;
            var colors = Mesh.colors;
            _polygons = new PolygonData[triangles.Length / 3];
            for (var idx = 0; idx < _polygons.Length; idx++)
            {
                var corners = new List<Vector3>();
                for (var corner = 0; corner < 3; corner++)
                {
                    // Scale is applied here, so vertices, incenters and wave distances are all in
                    // fitted units.
                    corners.Add(vertices[triangles[idx * 3 + corner]] * scale);
                }

                // Each triangle takes the colour of its first vertex. The mesh must have vertex
                // colours, or indexing colors throws.
                _polygons[idx] = new PolygonData
                {
                    Idx = idx,
                    Vertices = corners.ToArray(),
                    Incenter = corners.ComputeTriangleIncenter(),
                    Color = colors[triangles[idx * 3]]
                };
            }

            // Triangles share no vertices, so each one can have its own flat colour. Vertices i*3
            // to i*3+2 belong to polygon i, the layout Paint writes to.
            GetComponent<MeshFilter>().mesh = new Mesh
            {
                vertices = _polygons.SelectMany(p => p.Vertices).ToArray(),
                triangles = Enumerable.Range(0, _polygons.Length * 3).ToArray()
            };

            if (wireframe)
            {
                CreateWireframe();
            }

            if (fontManager != null)
            {
                // Each number sits at its incenter offset by -1 in z, and _numbers[i] belongs to
                // polygon i.
                _numbers = _polygons.Select(p => fontManager.AddNumber(transform, p, p.Incenter + Vector3.back)).ToArray();
            }

            if (onPolygons != null)
            {
                // The callback receives the same array Puzzle keeps, not a copy.
                onPolygons(_polygons);
            }

            // A fresh all-ones array paints the whole picture and hides every number until the
            // caller applies real progress.
            ApplyProgress(Enumerable.Repeat(1f, _polygons.Length).ToArray());
        }

        private void CreateWireframe()
        {
            var root = new GameObject("Wireframe").transform;
            root.SetParent(transform, false);
            foreach (var polygon in _polygons)
            {
                var line = new GameObject("Edge" + polygon.Number).AddComponent<LineRenderer>();
                line.transform.SetParent(root, false);
                line.widthMultiplier = Const.WireframeLineWidth;
                line.positionCount = 4;
                // Four points, with the first corner repeated, close the triangle's outline.
                line.SetPositions(polygon.Vertices.Concat(polygon.Vertices.Take(1)).ToArray());
            }
        }

        /// <summary>
        /// Keeps the array, so FillPolygon writes into the caller's progress.
        /// </summary>
        public void ApplyProgress(float[] progress)
        {
            _progress = progress;
            Paint();
        }

        public void FillPolygon(int idx)
        {
            // idx must be below the polygon count.
            _progress[idx] = 1f;
            Paint();
        }

        public Vector3 GetWorldIncenter(int idx)
        {
            // Incenters are local to this Puzzle; this maps one into world space.
            return transform.TransformPoint(_polygons[idx].Incenter);
        }

        public void InvokeWave(int idx)
        {
            if (_wave != null)
            {
                // Only one wave runs at a time; a new call restarts it from the new origin.
                StopCoroutine(_wave);
            }

            _wave = StartCoroutine(Wave(_polygons[idx].Incenter));
        }

        /// <summary>
        /// The wave front runs outward from the origin and lightens the filled polygons it passes.
        /// </summary>
        private IEnumerator Wave(Vector3 origin)
        {
            var distances = _polygons.Select(p => Vector2.Distance(p.Incenter, origin)).ToArray();
            // The wave runs until its front has passed the farthest incenter by a full width.
            var end = distances.Max() + WAVE_WIDTH;
            // The front moves 1500 units a second. Example: a farthest distance of 450 gives an
            // end of 600, reached in about 0.4 seconds.
            for (var front = 0f; front < end; front += WAVE_SPEED * Time.deltaTime)
            {
                // The lift peaks at 0.5 when the front is on an incenter and falls to 0 at 150
                // units away. Example: 75 units off gives (1 - 0.5) * 0.5 = 0.25, a quarter of the
                // way to white.
                Paint(idx => Mathf.Clamp01(1f - Mathf.Abs(distances[idx] - front) / WAVE_WIDTH) * 0.5f);
                yield return null;
            }

            // One last plain paint removes any lift left over from the final frame.
            Paint();
        }

        private void Paint(Func<int, float> lift = null)
        {
            var colors = new Color[_polygons.Length * 3];
            for (var idx = 0; idx < _polygons.Length; idx++)
            {
                // Empty polygons ignore the lift and keep EmptyColor.
                var filled = _progress[idx] >= 1f;
                var color = filled ? Color.Lerp(_polygons[idx].Color, Color.white, lift == null ? 0f : lift(idx)) : EmptyColor;
                colors[idx * 3] = colors[idx * 3 + 1] = colors[idx * 3 + 2] = color;
                if (idx < _numbers.Length)
                {
                    _numbers[idx].gameObject.SetActive(!filled);
                }
            }

            // The array must match the mesh's vertex count, which Postprocess set to three per
            // polygon.
            GetComponent<MeshFilter>().mesh.colors = colors;
        }
    }
}
