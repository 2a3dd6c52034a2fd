/*
 * Recolours every vertex of a mesh with the current theme colour.
 */
using UnityEngine;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class MeshColorSwitch : UIThemeSwitchable
	{
		[SerializeField]
		private MeshFilter meshFilter;

		public override void Switch()
		{
			var mesh = meshFilter.mesh;

			// A filter with no mesh is skipped.
			if (mesh != null)
			{
				Color[] colors = mesh.colors;
				Color color = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;

				for (var i = 0; i < colors.Length; ++i)
				{
					colors[i] = color;
				}

				// The edited array is assigned back, so the mesh actually receives the new
				// colours.
				mesh.colors = colors;
			}
		}
	}
}
