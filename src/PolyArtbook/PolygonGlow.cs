using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// The glow at a piece's slot, hinting where it goes, until it is destroyed.
    /// </summary>
    public class PolygonGlow : BaseGlow
    {
        public static PolygonGlow Create(Transform parent, Polygon polygon, Vector3 position)
        {
            var glow = polygon.CreateEffect<PolygonGlow>(Prefabs.PolygonGlow, parent, position);
            glow.StartCoroutine(glow.StartEffect());
            return glow;
        }
    }
}
