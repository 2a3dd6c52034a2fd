// Stand-in for the 2D Toolkit sprites (tk2d): a sprite holds its colour, sprite name and scale; with
// no art, its sprite is a blank unit square.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public string spriteName { get; private set; }

    public void SetSprite(string name) => spriteName = name;
}

public class tk2dSprite : tk2dBaseSprite
{
    public Vector3 scale { get; set; } = Vector3.one;

    public tk2dSpriteDefinition GetCurrentSpriteDef() => new tk2dSpriteDefinition();
}

public class tk2dSpriteDefinition
{
    public Bounds GetBounds() => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
}
