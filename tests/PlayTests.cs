/*
 * Drives whole play sessions through the Session harness and checks three things: the text it
 * records in Output, the scene objects it can Find, and what Serializable<MeshStateData> loads
 * back. Each test builds its own Session in a using declaration, so the session is disposed when
 * the test returns. Most tests call StartAtGallery and then Open a picture, because Gameplay, Belt
 * and Puzzle are read only after that. Timed effects are checked by advancing with Wait and
 * asserting on both sides of a threshold.
 */
using System.Linq;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using TouchScript;
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Places one piece wrongly and one rightly, then checks the feedback, the belt refill and
        /// the saved progress. It also checks that leaving after a single placement shows no
        /// interstitial.
        /// </summary>
        [Fact]
        public void APieceOnItsSlotIsPlacedAndSavedAMissGoesBack()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Open("Cat");
            var belt = session.Gameplay.Belt;
            Assert.Equal(10, belt.Count);

            var piece = belt.Polygons[0];
            var start = piece.transform.position;
            // Picks the first of the twelve slot indices that is not this piece's own, e.g. 1 when
            // Idx is 0, so the drop is sure to miss.
            var wrongSlot = Enumerable.Range(0, 12).First(i => i != piece.Idx);
            session.Drag(piece, session.FingerFor(wrongSlot));
            Assert.Contains("Sound: wrong", session.Output);
            Assert.Contains("Device: vibrate", session.Output);
            // A miss leaves the puzzle container at y 20; SubscriptionTests expects 100 there for
            // a premium account.
            Assert.Equal(20f, session.Gameplay.PuzzleContainer.localPosition.y);
            session.Wait(1f);
            // One second after the miss, the piece is expected back within one unit of where the
            // drag began.
            Assert.True((start - piece.transform.position).magnitude < 1f);

            session.Place(0);
            Assert.DoesNotContain(piece, belt.Polygons);
            Assert.Equal(1, session.Gameplay.Puzzle.Filled);
            // The count is still 10 after the piece left the belt, so a placement is refilled from
            // outside the belt.
            Assert.Equal(10, belt.Count);

            // The save is read only after Engine.Pause(true), and the test relies on that pause
            // having stored the placement under the picture's name.
            Engine.Pause(true);
            var saved = Serializable<MeshStateData>.Load("Cat");
            Assert.Equal(1f, saved.Progress[piece.Idx]);
            Assert.Equal(new[] { piece.Idx }, saved.History);

            session.Tap("BackButton");
            session.Wait(2f);
            Assert.NotNull(session.Find("Gallery"));
            Assert.DoesNotContain("Ads: interstitial", session.Output);
            // Deletes the picture's save file and pauses again; the file must stay absent, so a
            // pause after leaving the picture does not write it back.
            var catFile = System.IO.Path.Combine(session.DataPath, "Cat.sav");
            System.IO.File.Delete(catFile);
            Engine.Pause(true);
            Assert.False(System.IO.File.Exists(catFile));
        }

        [Fact]
        public void AGlowHintsTheSlotAfterSevenSecondsOfDragging()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Open("Fox");
            TouchManager.Touch(session.Gameplay.Belt.Polygons[0].gameObject);
            // While the touch is held, the glow is checked just before and just after seven
            // seconds, at 6.5 s and then 7.5 s.
            session.Wait(6.5f);
            Assert.Null(session.Find("PolygonGlow"));
            session.Wait(1f);
            Assert.NotNull(session.Find("Puzzle/PolygonGlow"));

            TouchManager.Release();
            session.Wait(0.1f);
            // Releasing the piece removes the glow within 0.1 s.
            Assert.Null(session.Find("PolygonGlow"));
        }

        [Fact]
        public void LeavingAfterTenPiecesShowsAnInterstitial()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Open("Cat");
            // Ten placements in one visit are what bring the exit interstitial; the first test
            // leaves after one and sees none.
            for (var i = 0; i < 10; i++)
            {
                session.Place();
            }

            session.Back();
            Assert.Contains("Ads: interstitial ExitFromGameplay", session.Output);
            session.Wait(2f);
            Assert.NotNull(session.Find("Gallery"));
        }

        [Fact]
        public void TheLastPieceFinishesThePicture()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Open("Fox");
            // FinishPicture raises FinishedCount to 1 and logs the completion at once, before any
            // Wait.
            session.FinishPicture();

            Assert.Contains("Analytics: Comlited_Free_Picture_Result {Session Number: 0, Picture Name: Fox}", session.Output);
            Assert.Equal(1, session.Player.FinishedCount);
            session.Wait(1.3f);
            Assert.NotNull(session.Find("Confetti"));
            Assert.NotNull(session.Find("Gameplay/Flasher/_flash"));
            Assert.Contains("Sound: pixel_art_fireworks", session.Output);
            Assert.NotNull(session.Find("ResultScreen"));

            // The first share tap, 1.3 s after finishing, prints nothing. The second comes after a
            // further 3.5 s, by which time the completion interstitial has shown, and that tap
            // produces the share.
            session.Tap("ResultScreen/_shareButton");
            Assert.DoesNotContain("Share:", session.Output);
            session.Wait(3.5f);
            Assert.Contains("Ads: interstitial PaintIsCompleted", session.Output);

            session.Tap("ResultScreen/_shareButton");
            Assert.Contains("Share: Screenshot 1080x1080 \"#polyartbook\"", session.Output);
            Assert.Contains("Analytics: Attemt_to_Share_Free {Session Number: 0, Picture Name: Fox, Finished Count: 1, Shared Count: 1, Sharing Destination: Native, Hashtag: True}", session.Output);
            // Replay empties the puzzle, and the refilled belt holds 4 pieces for this picture
            // rather than 10.
            session.Tap("ResultScreen/_replayButton");
            session.Wait(1f);
            Assert.Null(session.Find("ResultScreen"));
            Assert.Equal(0, session.Gameplay.Puzzle.Filled);
            Assert.Equal(4, session.Gameplay.Belt.Count);
        }
    }
}
