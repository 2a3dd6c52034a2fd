/*
 * Creates a child label under parent at the given local position, showing the polygon's number in
 * the bold font. It returns the label so the caller can show or hide it later.
 */
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// Writes the polygons' numbers, in the bold numbers font.
    /// </summary>
    public class NumbersFontManager : MonoBehaviour
    {
        public TextLabel AddNumber(Transform parent, PolygonData data, Vector3 localPosition)
        {
            var label = new GameObject("Number" + data.Number).AddComponent<TextLabel>();
            label.transform.SetParent(parent, false);
            label.transform.localPosition = localPosition;
            label.Font = Fonts.PtSans_bold;
            label.Text = data.Number.ToString();
            return label;
        }
    }
}
