/*
 * Colours a line renderer with the theme colour, using the line on the same object when none is
 * assigned, and applies the theme once at start.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class LineRendererTheme : UIThemeSwitchable
	{
		[SerializeField]
		private LineRenderer _line;

		private void Start()
		{
			if (!_line)
			{
				_line = GetComponent<LineRenderer>();
			}

			Switch();
		}
		
		public override void Switch()
		{
			_line.startColor = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;
			_line.endColor = _line.startColor;
		}
	}
}
