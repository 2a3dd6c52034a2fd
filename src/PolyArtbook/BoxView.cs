/*
 * Swaps a tk2d sprite between the white and dark field sprites whenever the player's light-mode
 * setting is switched.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class BoxView : UIThemeSwitchable
	{
		[SerializeField]
		private tk2dSprite _sprite;

		public override void Switch()
		{
			_sprite.SetSprite(StorageFileSingleton<Player>.Instance.LightMode ? "whiteThemeField" : "darkThemeField");
		}
	}
}
