/*
 * Grows the referenced rect's sizeDelta to at least this rect's sizeDelta on every dimension
 * change. It never shrinks it, and it logs the result.
 */
using UnityEngine;

public class ScrollViewContent : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rectTransform;

    void OnRectTransformDimensionsChange()
    {
    	var final = (transform as RectTransform).sizeDelta;
    	var origin = _rectTransform.sizeDelta;
    	origin.x = Mathf.Max(origin.x, final.x);
    	origin.y = Mathf.Max(origin.y, final.y);
        _rectTransform.sizeDelta = origin;
        Debug.LogFormat("{0}: {1}", transform.parent.name, origin);
    }
}
