/*
 * Slide-in notice. Create places it 1.5 background widths to the left at z -1. Start slides it to
 * the centre in 0.5 s, holds it for 1.5 s, slides it the same distance to the right in 0.5 s, then
 * destroys it, about 2.5 s in all.
 */
using UnityEngine;
using UnityEngine.UI;
using Tween;

namespace PolyArtbook
{
    public class PopupMessage : MonoBehaviour
    {
        [SerializeField]
        private TextLabel _label;

        private float _path;

        void Start()
        {
            // Positions are tweened in world space on x and y only, while Create set a local
            // position.
            this.RunTween(
                new Sequence(
                    new EaseSinOut(new PositionTo(new Vector3(0f, 0f, -1f), 0.5f, Space.World, Axes.X | Axes.Y)),
                    new Delay(1.5f),
                    new EaseSinIn(new PositionTo(new Vector3(_path, 0f, -1f), 0.5f, Space.World, Axes.X | Axes.Y)),
                    new InvokeAction(() => Destroy(gameObject))
                )
            );
        }

        public static PopupMessage Create(string message, Transform parent)
        {
            var popup = Instantiate(Resources.Load<PopupMessage>(Prefabs.PopupMessage), parent);
            popup._path = Background.Instance.Width * 1.5f;
            var position = Vector3.zero;
            position.x -= popup._path;
            position.z = -1;
            popup.transform.localPosition = position;
            popup._label.Text = message;
            return popup;
        }
    }
}
