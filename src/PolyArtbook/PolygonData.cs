using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// One triangle of a fitted puzzle, in the puzzle's local space.
    /// </summary>
    public class PolygonData
    {
        public int Idx;                             // Index in MeshStateData.Progress
        public Vector3[] Vertices;
        public Vector3 Incenter;
        public Color Color;

        public int Number
        {
            get { return Idx + 1; }
        }
    }
}
