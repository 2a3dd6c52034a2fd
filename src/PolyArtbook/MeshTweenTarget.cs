/*
 * Lets tweens colour a mesh by writing one colour into every vertex colour. The colour is also
 * kept in a field, so the getter still works when no mesh is set.
 */
using System.Linq;
using Tween;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// A tween target whose colour is its mesh's vertex colour.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public class MeshTweenTarget : TweenTarget
    {
        private Color _color = Color.white;

        public override Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                var mesh = GetComponent<MeshFilter>().mesh;
                if (mesh != null)
                {
                    // Reading MeshFilter.mesh gives this object its own copy of the mesh, so other
                    // users of a shared mesh keep their colours.
                    mesh.colors = Enumerable.Repeat(value, mesh.vertexCount).ToArray();
                }
            }
        }
    }
}
