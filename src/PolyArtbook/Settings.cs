/*
 * Loads the settings scene, passing the close callback as its data. Five toggle buttons are bound
 * to player flags: each button shows its flag and flips it when pressed. Eco mode also turns the
 * pieces' shadows off while it is on. Closing, by button or by the back key, unloads the scene
 * through the self-animated transition and hands it the callback.
 */
using System;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PolyArtbook
{
    /// <summary>
    /// Music, sound effects, vibration, the light theme and Eco mode; closing hands its scene to
    /// onClose.
    /// </summary>
    public class Settings : SceneScreen
    {
        [SerializeField]
        private SelectScaleButton _music, _sounds, _vibration, _lightTheme, _ecoMode;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Localized _title, _musicLabel, _soundsLabel, _vibrationLabel, _lightThemeLabel, _ecoModeLabel;

        private Action<Scene> _onClose;

        public static void Show(Action<Scene> onClose)
        {
            Hive.SceneManager.Instance.LoadScene(new SelfAnimatibleInTransition("Settings", onClose));
        }

        public override void OnLoaded(object data)
        {
            base.OnLoaded(data);
            // The cast must match what Show passes. The callback is only ever handed on to the out
            // transition.
            _onClose = (Action<Scene>)data;
        }

        protected override void Start()
        {
            base.Start();
            var player = StorageFileSingleton<Player>.Instance;

            _title.LocalizationKey = "Settings.Title";
            _musicLabel.LocalizationKey = "Settings.Music";
            _soundsLabel.LocalizationKey = "Settings.Sounds";
            _vibrationLabel.LocalizationKey = "Settings.Vibration";
            _lightThemeLabel.LocalizationKey = "Settings.LightTheme";
            _ecoModeLabel.LocalizationKey = "Settings.EcoMode";

            Bind(_music, () => player.BgmEnabled, value => player.BgmEnabled = value);
            Bind(_sounds, () => player.SfxEnabled, value => player.SfxEnabled = value);
            Bind(_vibration, () => player.TapticEnabled, value => player.TapticEnabled = value);
            Bind(_lightTheme, () => player.LightMode, value => player.LightMode = value);
            Bind(_ecoMode, () => player.EcoMode, value =>
            {
                player.EcoMode = value;
                // Eco mode on means shadows off. Polygon reads the static switch every frame, so
                // existing pieces change on their next frame.
                Polygon.SetGlobalShadow(!value);
            });

            // The close button reuses the back key path, so both close the screen the same way.
            _closeButton.OnPressed += (sender, args) => OnBackButtonPressed();
        }

        /// <summary>
        /// The flag is read through get both before and after set, so the button always shows the
        /// value the player actually stored.
        /// </summary>
        private static void Bind(SelectScaleButton button, Func<bool> get, Action<bool> set)
        {
            button.Selected = get();
            button.OnPressed += (sender, args) =>
            {
                set(!get());
                button.Selected = get();
            };
        }

        public override void OnBackButtonPressed()
        {
            Hive.SceneManager.Instance.UnloadScene(new SelfAnimatibleOutTransition(gameObject.scene, _onClose));
        }
    }
}
