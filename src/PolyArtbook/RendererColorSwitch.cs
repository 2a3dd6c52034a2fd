/*
 * Sets the shared material's colour to the theme colour, so every renderer sharing that material
 * changes as well.
 */
using UnityEngine;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class RendererColorSwitch : UIThemeSwitchable
	{
		[SerializeField]
		private Renderer _renderer;

		public override void Switch()
		{
			_renderer.sharedMaterial.color = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;
		}
	}
}
