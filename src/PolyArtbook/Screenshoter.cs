/*
 * Renders a dedicated camera into a 1080×1080 render texture, blits a watermark over it for
 * non-premium players, and reads the result into one reused Texture2D. Both textures are created
 * lazily on the first Take and released on destroy.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	[RequireComponent(typeof(RectTransform))]
	public class Screenshoter : MonoBehaviour
	{
		[SerializeField]
		public Material _watermark;
		[SerializeField]
		private Camera _camera;

		private Texture2D _texture;
		private RenderTexture _renderTex;

		private void Start()
		{
			// The copy lets the mark vectors be set without altering the shared asset, and it is
			// destroyed in OnDestroy.
			_watermark = Instantiate(_watermark);
		}

		public Texture2D Take()
		{
			if (_renderTex == null)
			{
				var rect = GetComponent<RectTransform>().rect;

				_renderTex = new RenderTexture(1080, 1080, 24, RenderTextureFormat.ARGB32);
				_renderTex.antiAliasing = 4;
				_renderTex.useMipMap = false;

				// The orthographic size is half the world-space height of this RectTransform, so
				// the camera frames exactly that height.
				_camera.orthographicSize = transform.localToWorldMatrix.MultiplyVector(rect.size).y * 0.5f;
				_camera.targetTexture = _renderTex;
			}
			
			_camera.enabled = true;

			var active = RenderTexture.active;

			RenderTexture.active = _renderTex;
			_camera.Render();

			var readRect = new Rect(0, 0, _renderTex.width, _renderTex.width);

			if (!StorageFileSingleton<Player>.Instance.PremiumAccount)
			{
				var markScale = 1f;

				var markRect = new Vector4(0.7f, 0.05f * markScale + readRect.y / _renderTex.height, 0.25f, 0.09f * markScale);
				_watermark.SetVector("_MarkRect", markRect);

				var markRect2 = new Vector4(0.05f, 0.05f * markScale + readRect.y / _renderTex.height, 0.25f, 0.09f * markScale);
				_watermark.SetVector("_MarkRect2", markRect2);

				Graphics.Blit(null, _renderTex, _watermark);
			}
			
			if (!_texture)
			{
				_texture = new Texture2D(_renderTex.width, _renderTex.width);
				_texture.name = "Screenshot";
			}

			// Pixels are read from the active render texture, and the same texture object is
			// overwritten by every later Take.
			_texture.ReadPixels(readRect, 0, 0, false);

			RenderTexture.active = active;
			_camera.enabled = false;

			return _texture;
		}

		private void OnDestroy()
		{
			if (_renderTex)
			{
				_renderTex.Release();
				Help.SafeDestroy(_renderTex);
			}
			Help.SafeDestroy(_texture);
			Help.SafeDestroy(_watermark);
		}
	}
}
