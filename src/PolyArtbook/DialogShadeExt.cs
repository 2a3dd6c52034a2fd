/*
 * Extends the dialog shade so that showing and hiding fade a tk2d shade sprite between
 * theme-dependent active and hidden colours. Show enables the sprite and fades it in. Hide fades
 * it out and then deactivates it. Both first defer to the base class and return false when it
 * refuses. Both then stop any running fade, so a quick show and hide never leaves two tweens
 * fighting over the colour.
 */
using UnityEngine;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using Tween;

namespace PolyArtbook
{
	public class DialogShadeExt : DialogShade
	{
		private const float TRANSITION_TIME = .4f;

		public tk2dBaseSprite Shade;

		[SerializeField]
		private Color _activeNormalColor;
		[SerializeField]
		private Color _hidedNormalColor;
		[SerializeField]
		private Color _activeNightColor;
		[SerializeField]
		private Color _hidedNightColor;

		private BaseTween _transition;

		private Color ActiveColor
		{
			get
			{
				return StorageFileSingleton<Player>.Instance.LightMode ? _activeNormalColor : _activeNightColor;
			}
		}

		private Color HidedColor
		{
			get
			{
				return StorageFileSingleton<Player>.Instance.LightMode ? _hidedNormalColor : _hidedNightColor;
			}
		}

		/// <summary>
		/// The shade starts at the hidden colour of whichever theme is current when the object
		/// wakes.
		/// </summary>
		private void Awake()
		{
			Shade.color = HidedColor;
		}

		public override bool Show()
		{
			if (!base.Show())
			{
				return false;
			}

			// Stopping the old tween keeps a pending Hide sequence from deactivating the shade
			// after it has been shown again.
			if (_transition != null)
			{
				Shade.StopTween(_transition);
			}

			Shade.gameObject.SetActive(true);
			// Unscaled time lets the fade run even while game time is paused or slowed.
			_transition = new EaseExponentialIn(new ColorTo(ActiveColor, TRANSITION_TIME, ColorChannels.ARGB));
			Shade.RunTween(_transition, TimeMode.Unscalable);
			
			return true;
		}

		public override bool Hide()
		{
			if (!base.Hide())
			{
				return false;
			}

			if (_transition != null)
			{
				Shade.StopTween(_transition);
			}

			_transition = new Sequence(new EaseExponentialIn(new ColorTo(HidedColor, TRANSITION_TIME, ColorChannels.ARGB)),
			                           new InvokeAction(
				                           () =>
				                           {
					                           Shade.gameObject.SetActive(false);
				                           }, false));

			Shade.RunTween(_transition, TimeMode.Unscalable);
			
			return true;
		}
	}
}
