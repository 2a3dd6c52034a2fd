/*
 * Opens settings from the gallery and checks that each toggle changes the player state. It then
 * checks that the change carries into play, or onto every component that follows the theme. The
 * theme components are attached before settings are opened, so they are in the scene when the
 * theme switches.
 */
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Loads the component's prefab by name from Resources and returns the clone that
        /// Instantiate puts into the scene.
        /// </summary>
        private static T Attach<T>(string name) where T : Component => Object.Instantiate(Resources.Load<T>(name));

        [Fact]
        public void SwitchesMusicSoundsVibrationAndEcoModeAndCloses()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Tap("_menuButton");
            session.Wait(1.5f);
            // After 1.5 s the settings screen has replaced the gallery rather than covering it.
            Assert.Null(session.Find("Gallery"));
            Assert.Equal("SETTINGS", session.Get<TextLabel>("Settings/_title/_label").Text);

            session.Tap("Settings/_music");
            Assert.False(session.Player.BgmEnabled);
            // EndsWith proves the music message is the last line printed after the tap.
            Assert.EndsWith("Sound: music off\n", session.Output);
            session.Tap("Settings/_sounds");
            Assert.True(SoundManager.Instance.MuteSfx);
            session.Tap("Settings/_vibration");
            Assert.False(session.Player.TapticEnabled);
            session.Tap("Settings/_ecoMode");
            Assert.True(session.Player.EcoMode);
            Assert.True(session.Get<SelectScaleButton>("Settings/_ecoMode").Selected);

            session.Tap("Settings/_closeButton");
            session.Wait(1f);
            Assert.Null(session.Find("Settings"));
            session.Open("Fox");
            // With eco mode on, the first child of a belt piece is inactive.
            Assert.False(session.Gameplay.Belt.Polygons[0].transform.GetChild(0).gameObject.activeSelf);
            // Only output after this point is searched for sound lines, since earlier ones were
            // printed before muting; vibration is searched over the whole output.
            var printed = session.Output.Length;
            session.Drag(session.Gameplay.Belt.Polygons[0], Vector2.zero);
            session.Place();
            Assert.DoesNotContain("Sound:", session.Output.Substring(printed));
            Assert.DoesNotContain("Device: vibrate", session.Output);
        }

        [Fact]
        public void EveryThemeComponentFollowsTheTheme()
        {
            using var session = new Session();
            session.StartAtGallery();
            var background = Attach<BackgroundTheme>("BackgroundTheme");
            var box = Attach<BoxView>("BoxView");
            var line = Attach<LineRendererTheme>("LineRendererTheme");
            var renderer = Attach<RendererColorSwitch>("RendererColorSwitch");
            var shadow = Attach<ShadowSampler>("ShadowSampler");
            var sprite = Attach<SpriteTheme>("SpriteTheme");
            var label = Attach<TextLabelTheme>("TextLabelTheme");
            // A short wait lets the new components run before the theme changes.
            session.Wait(0.1f);

            session.Tap("_menuButton");
            session.Wait(1.5f);
            // The first tap turns LightMode off, which gives white backgrounds, lines, renderers,
            // sprites and text, the dark field sprite, and the NIGHT_MODE keyword.
            session.Tap("Settings/_lightTheme");
            Assert.False(session.Player.LightMode);
            Assert.Equal(Color.white, background.GetComponentInChildren<Camera>().backgroundColor);
            Assert.Equal("darkThemeField", box.GetComponentInChildren<tk2dSprite>().spriteName);
            Assert.Equal(Color.white, line.GetComponentInChildren<LineRenderer>().endColor);
            Assert.Equal(Color.white, renderer.GetComponentInChildren<Renderer>().sharedMaterial.color);
            Assert.True(shadow.GetComponentInChildren<Renderer>().sharedMaterial.IsKeywordEnabled("NIGHT_MODE"));
            Assert.Equal(Color.white, sprite.GetComponentInChildren<tk2dBaseSprite>().color);
            Assert.Equal(Color.white, label.GetComponentInChildren<TextLabel>().Color);

            // The second tap brings back black and the light field sprite, and clears NIGHT_MODE.
            session.Tap("Settings/_lightTheme");
            Assert.Equal(Color.black, background.GetComponentInChildren<Camera>().backgroundColor);
            Assert.Equal("whiteThemeField", box.GetComponentInChildren<tk2dSprite>().spriteName);
            Assert.False(shadow.GetComponentInChildren<Renderer>().sharedMaterial.IsKeywordEnabled("NIGHT_MODE"));
            Assert.Equal(Color.black, label.GetComponentInChildren<TextLabel>().Color);
        }
    }
}
