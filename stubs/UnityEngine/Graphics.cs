// Stand-in for Unity's rendering, physics and media types (UnityEngine), plain: meshes, materials and
// renderers hold their values and nothing is drawn; Render, Blit and ReadPixels leave textures blank.
// The camera is orthographic and maps screen pixels to world units.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps only what scripts can set and read back: shader names map to ids from 1 upwards in
    /// first-seen order, materials hold values and keywords by id, and a MeshFilter's mesh is
    /// copied on first read. Camera conversions use only the camera's position, orthographicSize
    /// and the Screen size.
    /// </summary>
    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out var id))
            {
                _ids[name] = id = _ids.Count + 1;
            }

            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material()
        {
        }

        /// <summary>
        /// Unity's copy keeps the source's color; here color is not copied, so the copy starts
        /// white.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            _values = new Dictionary<int, object>(source._values);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Color color { get; set; } = Color.white;

        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetVector(string name, Vector4 value) => _values[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32,
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; }
        public bool useMipMap { get; set; }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material material)
        {
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private int[] _triangles = new int[0];
        private Color[] _colors = new Color[0];

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = (Color[])value.Clone(); }
        public int vertexCount => _vertices.Length;

        internal Mesh Copy() => new Mesh { name = name, _vertices = _vertices, _triangles = _triangles, _colors = _colors };
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        private bool _own;

        public Mesh sharedMesh { get => _mesh; set { _mesh = value; _own = false; } }

        /// <summary>The first read makes the filter's own copy, as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && !_own)
                {
                    _mesh = _mesh.Copy();
                    _own = true;
                }

                return _mesh;
            }
            set { _mesh = value; _own = true; }
        }
    }

    public class Renderer : Component
    {
        private Material _material = new Material();

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => _material; set => _material = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount { get => _positions.Length; set => System.Array.Resize(ref _positions, value); }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public float widthMultiplier { get; set; } = 1f;

        public void SetPositions(Vector3[] positions) => System.Array.Copy(positions, _positions, _positions.Length);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = Screen.height / 2f;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        private float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public void Render()
        {
        }

        /// <summary>
        /// Unity's conversion follows the camera's rotation; this stub ignores rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return new Vector3(offset.x / UnitsPerPixel + Screen.width / 2f, offset.y / UnitsPerPixel + Screen.height / 2f, offset.z);
        }
    }

    public class ParticleSystem : Component
    {
        private float _startDelay;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float startDelay { get => _system._startDelay; set => _system._startDelay = value; }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
}
