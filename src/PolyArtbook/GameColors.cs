/*
 * Holds the app's shared colors and fonts. Theme colors are picked from the player's light-mode
 * flag on every read, and the two PT Sans fonts are loaded from Resources on first use and then
 * cached in static fields.
 */
using Hive.IO.StorageFiles;
using UnityEngine;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public static class Palette
	{
		/// <summary>
		/// In light mode this returns the dark color, otherwise the light one; InvertedThemeColor
		/// gives the opposite pair.
		/// </summary>
		public static Color ThemeColor
		{
			get { return Player.Instance.LightMode ? Palette.DarkColor : Palette.LightColor; }
		}

		public static Color InvertedThemeColor
		{
			get { return Player.Instance.LightMode ? Palette.LightColor : Palette.DarkColor; }
		}

		public static readonly Color WhiteTransparent		= new Color( 1f, 1f, 1f, 0f );

		public static readonly Color DarkBack				= new Color( .094f, .078f, .110f, 1f );	// #18141c
		public static readonly Color DarkColor				= new Color( .004f, .000f, .133f, 1f );	// #010022
		public static readonly Color LightColor				= new Color( .890f, .886f, .945f, 1f );	// #e3e2f1
	}

	public static class Fonts
	{
		private static Font _PtSans_reg;
		private static Font _PtSans_bold;

		public static Font PtSans_reg	// PT_Sans-Regular
		{
			get
			{
				// A failed load leaves the field null, so the load is tried again on the next
				// read.
				if ( _PtSans_reg == null )
				{
					_PtSans_reg = Resources.Load<Font>( "Fonts/PT_Sans-Regular" );
				}
				return _PtSans_reg;
			}
		}

		public static Font PtSans_bold // PT_Sans-Bold
		{
			get
			{
				if ( _PtSans_bold == null )
				{
					_PtSans_bold = Resources.Load<Font>( "Fonts/PT_Sans-Bold" );
				}
				return _PtSans_bold;
			}
		}
	}
}
