/*
 * Sets this object's x and y scale to the tracked rect's size divided by referenceSize, re-running
 * whenever the rect's dimensions change, including in edit mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class RectObjectScaler : UIBehaviour
{
    public RectTransform Transform;
    public Vector2       referenceSize;

    protected virtual void Reset()
    {
        if(Transform == null)
        {
            Transform  = GetComponent<RectTransform>();
        }
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        if(Transform == null)
        {
            return;
        }
        var scale               = transform.localScale;
        // For example, a 200×50 rect with a 100×100 reference gives scale (2, 0.5). The z scale
        // keeps its value, and both parts of referenceSize must be non-zero.
        scale.x                 = Transform.rect.width / referenceSize.x;
        scale.y                 = Transform.rect.height / referenceSize.y;
        transform.localScale    = scale;
    }
}
