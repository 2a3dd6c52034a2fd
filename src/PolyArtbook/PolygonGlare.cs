using System.Collections;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// The glare over a piece: it shines once and is gone.
    /// </summary>
    public class PolygonGlare : BaseGlare
    {
        public static PolygonGlare Create(Transform parent, Polygon polygon, Vector3 position)
        {
            var glare = polygon.CreateEffect<PolygonGlare>(Prefabs.PolygonGlare, parent, position);
            glare.StartCoroutine(glare.Play());
            return glare;
        }

        private IEnumerator Play()
        {
            yield return StartEffect();
            Destroy(gameObject);
        }
    }
}
