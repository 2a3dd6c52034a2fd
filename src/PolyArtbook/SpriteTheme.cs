/*
 * Tints a tk2d sprite with the theme colour. When marked animatable, it reapplies the tint every
 * frame multiplied by an animatable current colour.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class SpriteTheme : UIThemeSwitchable
	{
		[SerializeField]
		private tk2dBaseSprite _sprite;
		[SerializeField]
		private bool _animatable;
		[SerializeField]
		private Color _curentColor = Color.white;

		private void Start()
		{
			if (!_sprite)
			{
				_sprite = GetComponent<tk2dBaseSprite>();
			}

			Player.LightModeChanged += Switch;
			Switch();
		}

		public override void Switch()
		{
			_sprite.color = StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor;
		}

		[ExecuteInEditMode]
		private void Update()
		{
			if (_animatable)
			{
				// The multiplication is per channel, so a white current colour with half alpha
				// halves the theme colour's alpha.
				_sprite.color = _curentColor * (StorageFileSingleton<Player>.Instance.LightMode ? _normalColor : _nightColor);
			}
		}
		
		private void OnDestroy()
		{
			Player.LightModeChanged -= Switch;
		}
	}
}
