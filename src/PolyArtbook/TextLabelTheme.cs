/*
 * Colours a text label with the theme colour, once at start and again on each light-mode change.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class TextLabelTheme : UIThemeSwitchable
	{
		[SerializeField]
		private TextLabel _label;

		private void Start()
		{
			Switch();
		}

		public override void Switch()
		{
			_label.Color = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;
		}
	}
}
