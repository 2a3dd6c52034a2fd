/*
 * Lays out Polygon objects along an arc of a circle of radius Radius, from the right side toward
 * the left edge of the screen. Adding or removing a polygon re-runs Sort, which places polygons in
 * list order and stops at the first one that would cross the left edge. Polygons after that one
 * keep their old positions. Clear destroys all polygons, and Enabled toggles their colliders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PolyArtbook
{
    public class Belt : MonoBehaviour
    {
        public List<Polygon> Polygons;
        public float Radius = 300f;
        public float Shift = 0.1f;

        public int Count
        {
            get
            {
                return Polygons.Count;
            }
        }

        public Polygon AddPolygon(PolygonData data, NumbersFontManager fontManager)
        {
            // The name uses a three-digit index, so Idx 7 gives "Polygon007".
            Polygon polygon = new GameObject("Polygon" + data.Idx.ToString("000")).AddComponent<Polygon>();
            polygon.Init(data, fontManager);

            Polygons.Add(polygon);

            polygon.transform.SetParent(transform);
            polygon.transform.localPosition = Polygon.ZERO_POSITION;
            
            Sort();

            return polygon;
        }

        public void RemovePolygon(Polygon p)
        {
            Polygons.Remove(p);
            Sort();
        }

        public void Sort()
        {
            if(Count == 0)
            {
                return;
            }

            float width = Game.Instance.ScreenCoords.width * 0.5f;

            // This is the start angle. With half-width 400, LeftScaledWidth 100, Shift 0 and
            // Radius 600, asin(-300/600) gives alpha π/6, x = 300 and y ≈ 520.
            float alpha = -Mathf.Asin((Polygons[0].LeftScaledWidth + Shift - width) / Radius);

            float x = Mathf.Sin(alpha) * Radius;
            float y = Mathf.Cos(alpha) * Radius;

            Polygons[0].Position = new Vector3(x, y, -1f);
            Polygons[0].PlanShiningIfNeed();

            for (int i = 1; i < Polygons.Count; i++)
            {
                // Each step reduces the angle by the arcsine of the combined half-widths plus
                // Shift over Radius, moving the next polygon leftward around the circle.
                alpha -= Mathf.Asin((Polygons[i - 1].RightScaledWidth + Polygons[i].LeftScaledWidth + Shift) / Radius);

                x = Mathf.Sin(alpha) * Radius;
                y = Mathf.Cos(alpha) * Radius;

                Vector3 position = new Vector3(x, y, -1f);

                // The layout stops at the first polygon whose right extent plus Shift would pass
                // the left screen edge.
                if (-position.x + Polygons[i].RightScaledWidth + Shift > width)
                {
                    break;
                }

                Polygons[i].Position = position;
                // The shine delay grows by 0.4 per index, for example 1.2 for the fourth polygon.
                Polygons[i].PlanShiningIfNeed(i * 0.4f);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < Polygons.Count; ++i)
            {
                Destroy(Polygons[i].gameObject);
            }

            Polygons.Clear();
        }

        public void Enabled(bool value)
        {
            foreach(var polygon in Polygons)
            {
                polygon.Collider.enabled = value;
            }
        }

        /// <summary>
        /// Re-runs the layout whenever inspector values such as Radius or Shift change.
        /// </summary>
        void OnValidate()
        {
            Sort();
        }
    }
}
