/*
 * Owns the camera that renders shadows into its own texture and sets how far it zooms. The
 * background is a fixed 1080 units wide, with a height that keeps the screen's aspect. A scale
 * factor s gives an orthographic size of Height / 2 / s, set at once or eased by a coroutine.
 * Every call to SetShadowScaleFactor first stops any running ease, so the latest call wins.
 */
using System;
using System.Collections;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// The background behind every scene, with the camera that renders the shadows; the shadows
    /// scale with the puzzle's zoom.
    /// </summary>
    public class Background : SingletonMonoBehaviour<Background>
    {
        [SerializeField]
        private Camera _shadowCamera;

        private Coroutine _shadowScaling;

        public float Width
        {
            get { return 1080f; }
        }

        public float Height
        {
            // Example: a 720x1280 screen gives 1280 * 1080 / 720 = 1920.
            get { return Screen.height * Width / Screen.width; }
        }

        public Camera ShadowCamera
        {
            get { return _shadowCamera; }
        }

        private void Awake()
        {
            // Awake runs once, so the texture keeps the size the screen had at that moment.
            _shadowCamera.targetTexture = new RenderTexture((int)Width, (int)Height, 0);
        }

        public void SetShadowScaleFactor(float scale)
        {
            StopShadowScaling();
            // A scale of 2 shows half the height, so shadows are drawn twice as large.
            _shadowCamera.orthographicSize = Height / 2f / scale;
        }

        /// <summary>
        /// The ease gets the elapsed share of the time, from, to and 1.
        /// </summary>
        public void SetShadowScaleFactor(float from, float to, float time, Func<float, float, float, float, float> ease)
        {
            StopShadowScaling();
            _shadowScaling = StartCoroutine(ScaleShadow(from, to, time, ease));
        }

        private void StopShadowScaling()
        {
            if (_shadowScaling != null)
            {
                StopCoroutine(_shadowScaling);
            }
        }

        private IEnumerator ScaleShadow(float from, float to, float time, Func<float, float, float, float, float> ease)
        {
            for (var t = 0f; t < time; t += Time.deltaTime)
            {
                _shadowCamera.orthographicSize = Height / 2f / ease(t / time, from, to, 1f);
                yield return null;
            }

            // The loop stops before t reaches time, so this last step lands exactly on the ease's
            // end value; with a time of 0 only this step runs.
            _shadowCamera.orthographicSize = Height / 2f / ease(1f, from, to, 1f);
        }
    }
}
