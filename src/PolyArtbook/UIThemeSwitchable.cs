/*
 * Base for theme-aware components: Awake hooks Switch to the player's light-mode event and
 * OnDestroy unhooks it. Subclasses override Switch to apply the normal or night colour.
 */
using UnityEngine;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;

namespace PolyArtbook
{
	public class UIThemeSwitchable: MonoBehaviour
	{
		protected const float SWITCH_TIME = 1f;

		[SerializeField]
	    protected Color _normalColor = Color.black;
	    [SerializeField]
	    protected Color _nightColor = Color.white;

		protected virtual void Awake()
		{
			Player.LightModeChanged += Switch;
		}

		public virtual void Switch()
		{
		}

		private void OnDestroy()
		{
			Player.LightModeChanged -= Switch;
		}
	}
}
