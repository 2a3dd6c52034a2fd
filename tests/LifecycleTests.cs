/*
 * Runs the app through a Session across restarts, pauses and resumes. It checks the daily bundle
 * unlock and its time-of-day rule, the reminder set on pause, the quit dialog on the back key and
 * language choice from the system locale. It also checks what survives in saved player data and
 * picture progress. Several expectations depend on the current clock, so they are computed from
 * DateTime.Now. The Session's Output log is read for notifications, sound settings and logged
 * exceptions. Each Restart is followed by StartAtGallery before the gallery is inspected again.
 */
using System;
using System.IO;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using SmartLocalization;
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class LifecycleTests
    {
        /// <summary>
        /// Backdates the record of the last unlocked daily bundle by one day, storing the date as
        /// ticks, so that whether the next bundle is due depends only on today's hour.
        /// </summary>
        private static void UnlockedYesterday(Session session, int index)
        {
            session.Player.LastUnlockedDailyBundle = new BundleUnlockData { Index = index, Date = DateTime.Now.AddDays(-1).Ticks };
        }

        [Fact]
        public void FromSevenInTheEveningTheNextDailyBundleUnlocksAtStartAndOnComingBack()
        {
            using var session = new Session();
            session.StartAtGallery();
            Assert.Equal(-1, session.Player.LastUnlockedDailyBundle.Index);
            Assert.Null(session.Find("_content/Sun"));

            UnlockedYesterday(session, -1);
            session.Restart();
            session.StartAtGallery();
            // From 19:00 on, a last unlock at 6:00 today or at this time yesterday counts as due,
            // while one at 7:00 or later today does not; earlier in the day none is due. At 20:30,
            // for example, an unlock at 6:00 today is due and one at 20:00 today is not.
            var evening = DateTime.Now.Hour >= 19;
            Assert.Equal(evening, Gallery.NeedUnlockBundleNow(DateTime.Now.Date.AddHours(6)));
            Assert.Equal(evening, Gallery.NeedUnlockBundleNow(DateTime.Now.AddDays(-1)));
            Assert.False(Gallery.NeedUnlockBundleNow(DateTime.Now.Date.AddHours(Math.Max(7, DateTime.Now.Hour))));
            // So the restart unlocks bundle 0, Sun, with its new label, only in the evening, and
            // the following bundle, Star, stays absent.
            Assert.Equal(evening ? 0 : -1, session.Player.LastUnlockedDailyBundle.Index);
            Assert.Equal(evening, session.Find("_content/Sun/_newLabel") != null);
            Assert.Null(session.Find("_content/Star"));

            UnlockedYesterday(session, 0);
            // Pausing and resuming runs the unlock check again, so in the evening bundle 1, Star,
            // shows its new label after a second.
            Engine.Pause(true);
            Engine.Pause(false);
            session.Wait(1f);
            Assert.Equal(evening, session.Find("_content/Star/_newLabel") != null);
        }

        [Fact]
        public void PausingSetsAReminderAndComingBackCancelsIt()
        {
            using var session = new Session();
            session.StartAtGallery();
            Engine.Pause(true);
            // The reminder falls at 19:00 the same day before 7:00 and at 19:00 the next day from
            // 7:00 on: at 05:00 it is today, at 08:00 tomorrow.
            var tomorrow = DateTime.Now.Date.AddDays(DateTime.Now.Hour >= 7 ? 1 : 0).AddHours(19);
            Assert.Contains($"Notifications: Notify.Hello at {tomorrow:yyyy-MM-dd} 19:00: New pictures are waiting for you! 🤗", session.Output);
            Engine.Pause(false);
            // Resuming cancels every pending notification, and that must be the last line written.
            Assert.EndsWith("Notifications: cancel all\n", session.Output);

            // With DailyBundle0 and DailyBundle1 unlocked, the reminder text changes and is set
            // for 19:00 tomorrow whatever the hour.
            session.Player.UnlockBundle("DailyBundle0", 1);
            session.Player.UnlockBundle("DailyBundle1", 1);
            Engine.Pause(true);
            Assert.Contains($"Notifications: Notify.Hello at {DateTime.Now.Date.AddDays(1):yyyy-MM-dd} 19:00: Time to paint a picture!", session.Output);
        }

        [Fact]
        public void TheBackKeyInTheGalleryAsksAndOkQuits()
        {
            using var session = new Session();
            session.StartAtGallery();
            // The test makes its own shade from Resources and keeps it, so it can see the dialog
            // turn the shade on and off.
            var shade = UnityEngine.Object.Instantiate(Resources.Load<DialogShadeExt>("DialogShadeExt"));
            session.Back();
            Assert.Equal("Do you really want to leave?", session.Get<TextLabel>("MessageDialog/_message").Text);
            Assert.True(shade.Shade.gameObject.activeSelf);
            // A second Back closes the dialog without quitting; only OK on a fresh dialog requests
            // the quit.
            session.Back();
            session.Wait(0.5f);
            Assert.Null(session.Find("MessageDialog"));
            Assert.False(shade.Shade.gameObject.activeSelf);
            Assert.False(Engine.QuitRequested);

            session.Back();
            session.Tap("MessageDialog/_okButton");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheLanguageFollowsTheSystemAndEveryLabelFollowsAChange()
        {
            // The Session is given a Russian system locale, which must pick Russian texts at
            // start.
            using var session = new Session("ru_RU.UTF-8");
            session.StartAtGallery();
            var name = session.Get<TextLabel>("Aquarium (Bundle)/_name/_label");
            Assert.Equal("Аквариум", name.Text);
            session.Back();
            Assert.Equal("Вы действительно хотите выйти?", session.Get<TextLabel>("MessageDialog/_message").Text);

            // The label read before the change must update in place, without being looked up
            // again.
            LanguageManager.Instance.ChangeLanguage("en");
            Assert.Equal("Aquarium", name.Text);
        }

        [Fact]
        public void ThePlayerAndProgressSurviveARestartAndProgressIsCheckedAgainstItsMesh()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Tap("_menuButton");
            session.Wait(1.5f);
            // Turning music off in Settings must be kept across the restart, as the last output
            // line after it shows.
            session.Tap("Settings/_music");
            session.Tap("Settings/_closeButton");
            session.Wait(1f);
            session.Open("Cat");
            var placed = session.Place().Idx;

            session.Restart();
            Assert.EndsWith("Sound: music off\n", session.Output);
            session.StartAtGallery();
            Assert.Equal(1, session.Player.VeltanoAnalyticsData.AppSessionsCount);
            Assert.NotNull(session.Find("_myWorksScrollView/_content/Cat"));
            session.Open("Cat");
            Assert.Equal(1, session.Gameplay.Puzzle.Filled);
            // The piece placed before the restart must not come back on the belt.
            Assert.DoesNotContain(session.Gameplay.Belt.Polygons, piece => piece.Idx == placed);

            // A Fox save with 20 progress entries, entries 1 and 15 filled and 15 as history;
            // after loading, progress has four entries, only entry 1 counts as filled and history
            // reads [1].
            var progress = new float[20];
            progress[1] = progress[15] = 1f;
            File.WriteAllText(Path.Combine(session.DataPath, "Fox.sav"), $"{{\"Progress\":[{string.Join(",", progress)}],\"Edited\":true,\"History\":[15]}}");
            session.Restart();
            session.StartAtGallery();
            session.Open("Fox");
            Assert.Equal(4, session.Gameplay.GetData().MeshStateData.Progress.Length);
            Assert.Equal(new[] { 1 }, session.Gameplay.GetData().MeshStateData.History);
            Assert.Equal(1, session.Gameplay.Puzzle.Filled);

            // A cut-off save for Owl: the Newtonsoft exception is logged and marked as expected,
            // and Owl then opens with nothing filled.
            File.WriteAllText(Path.Combine(session.DataPath, "Owl.sav"), "{\"Progress\":[1,");
            session.ExceptionsExpected = true;
            session.Restart();
            session.StartAtGallery();
            Assert.Contains("Exception: Newtonsoft.Json", session.Output);
            session.Open("Owl");
            Assert.Equal(0, session.Gameplay.Puzzle.Filled);
        }
    }
}
