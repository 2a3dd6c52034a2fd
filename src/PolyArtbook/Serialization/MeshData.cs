using UnityEngine;

namespace PolyArtbook.Serialization
{
	/// <summary>
	/// A mesh as the artwork file holds it: x, y for each vertex, three vertex indices for each
	/// triangle and r, g, b for each vertex.
	/// </summary>
	public class MeshData
	{
		public float[] Vertices;
		public int[] Triangles;
		public float[] Colors;

		public Mesh ToMesh()
		{
			var count    = this.Vertices.Length / 2;
			var vertices = new Vector3[count];
			var colors   = new Color[count];

			for ( var i = 0; i < count; i++ )
			{
				vertices[i] = new Vector3( this.Vertices[2 * i], this.Vertices[2 * i + 1] );
				colors[i]   = new Color( this.Colors[3 * i], this.Colors[3 * i + 1], this.Colors[3 * i + 2] );
			}

			return new Mesh { vertices = vertices, triangles = this.Triangles, colors = colors };
		}
	}
}
