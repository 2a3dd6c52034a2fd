/*
 * Shows the hidden flash sprite at full white, tweens it to transparent over 0.3 seconds and then
 * hides it again. Awake hides it first, so it does not cover the screen from the start.
 */
using Tween;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// A short white flash over the screen.
    /// </summary>
    public class Flasher : MonoBehaviour
    {
        private const float FLASH_TIME = 0.3f;

        [SerializeField]
        private tk2dBaseSprite _flash;

        private void Awake()
        {
            _flash.gameObject.SetActive(false);
        }

        public void Flash()
        {
            _flash.gameObject.SetActive(true);
            _flash.color = Color.white;
            _flash.RunTween(new Sequence(new ColorTo(Palette.WhiteTransparent, FLASH_TIME),
                new InvokeAction(() => _flash.gameObject.SetActive(false))));
        }
    }
}
