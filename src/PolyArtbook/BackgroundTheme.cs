/*
 * Colours a camera's background with the theme colour and passes every image the camera renders
 * through a post-effect material before it reaches the destination.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class BackgroundTheme : UIThemeSwitchable
	{
		[SerializeField]
		private Camera _camera;
		[SerializeField]
		private Material _postEffectMaterial;

		public override void Switch()
		{
			_camera.backgroundColor = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;
		}

		private void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Graphics.Blit(src, dest, _postEffectMaterial);
		}
	}
}
