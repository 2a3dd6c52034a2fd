/*
 * Gives renderers one material shared across all instances, feeds it the background shadow
 * camera's texture, and toggles a NIGHT_MODE shader keyword by theme.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class ShadowSampler : UIThemeSwitchable
	{
		/// <summary>
		/// Because it is static, the copy made by the first instance is reused by all later ones,
		/// and a keyword change reaches them all.
		/// </summary>
		private static Material _material = null;

		[SerializeField]
		private Renderer _renderer;

		private void Start()
		{
			if (_material == null)
			{
				_material = new Material(_renderer.sharedMaterial);
			}

			_renderer.sharedMaterial = _material;

			_material.SetTexture("_Shadow", Background.Instance.ShadowCamera.targetTexture);

			Switch();
		}

		public override void Switch()
		{
			if (StorageFileSingleton<Player>.Instance.LightMode)
			{
				_material.DisableKeyword("NIGHT_MODE");
			}
			else
			{
				_material.EnableKeyword("NIGHT_MODE");
			}
		}
	}
}
