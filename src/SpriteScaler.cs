/*
 * Stretches a tk2d sprite to fill its RectTransform whenever the rect's size changes, including in
 * edit mode. Reset picks up both references from this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class SpriteScaler : UIBehaviour
{
    public RectTransform Transform;
    public tk2dSprite    Sprite;

    protected virtual void Reset()
    {
        if(Transform == null)
        {
            Transform  = GetComponent<RectTransform>();
        }
        if(Sprite == null)
        {
            Sprite = GetComponent<tk2dSprite>();
        }
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        if(Sprite == null || Transform == null)
        {
            return;
        }
        var spriteSize      = Sprite.GetCurrentSpriteDef().GetBounds().size;
        // The scale is the rect size divided by the current sprite bounds; for example, a 200×100
        // rect and a 50×50 sprite give (4, 2).
        Sprite.scale        = new Vector2(Transform.rect.width / spriteSize.x, Transform.rect.height / spriteSize.y);
    }
}
