/*
 * Checks the first-run tutorial and the puzzle's pinch, pan and tap zoom. It drives TouchManager
 * gestures against the Gameplay/Puzzle object and reads its localScale and localPosition after
 * timed Waits.
 */
using TouchScript;
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class PuzzleTests
    {
        [Fact]
        public void TheTutorialShowsADragThenAPinchAndEndsOnAPinch()
        {
            using var session = new Session();
            session.StartAtGallery();
            // Tapping the gallery button rather than using Open lets the first-run tutorial
            // appear.
            session.Tap("Cat/_button");
            session.Wait(3f);
            Assert.NotNull(session.Find("Gameplay/Tutorial/_finger1"));
            var puzzle = session.Find("Gameplay/Puzzle");
            // During the tutorial's drag step a pinch leaves the scale at 1, so zooming is held
            // back.
            TouchManager.Pinch(puzzle, 2f);
            Assert.Equal(1f, puzzle.transform.localScale.x);

            session.Place();
            var other = session.Gameplay.Belt.Polygons[0];
            // Drops the next belt piece on its own slot through FingerFor, which makes it a
            // correct placement.
            session.Drag(other, session.FingerFor(other.Idx));
            Assert.Equal(1, session.Gameplay.Puzzle.Filled);

            // This pinch ends the tutorial: TutorialIsShown is set at once and the Tutorial object
            // is gone half a second later.
            TouchManager.Pinch(puzzle, 2f);
            Assert.True(session.Player.TutorialIsShown);
            session.Wait(0.5f);
            Assert.Null(session.Find("Tutorial"));
            session.Place();
            Assert.Equal(2, session.Gameplay.Puzzle.Filled);
        }

        [Fact]
        public void PinchAndPanAreClampedAndGlideOnATapZoomsInOrBackOut()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Open("Fox");
            var puzzle = session.Find("Gameplay/Puzzle").transform;
            TouchManager.Pinch(puzzle.gameObject, 2f);
            // A scale of 2 goes with a shadow camera orthographic size of 480.
            Assert.Equal(2f, puzzle.localScale.x);
            Assert.Equal(480f, PolyArtbook.Background.Instance.ShadowCamera.orthographicSize);
            // Pinch factors multiply, so 2 then 3 would give 6, but the scale stops at 4.
            TouchManager.Pinch(puzzle.gameObject, 3f);
            Assert.Equal(4f, puzzle.localScale.x);

            // A tap while zoomed in glides back to scale 1 within half a second.
            session.Tap("Puzzle/Tap");
            session.Wait(0.5f);
            Assert.Equal(1f, puzzle.localScale.x);

            TouchManager.Touch(puzzle.gameObject);
            // Drags 200 screen pixels right; after release the puzzle keeps moving for a moment,
            // then settles within one unit of 1080 × 0.3 + 100 = 424.
            TouchManager.Move(session.ScreenOf(puzzle.position) + new Vector2(200f, 0f));
            TouchManager.Release();
            var released = puzzle.localPosition.x;
            session.Wait(0.1f);
            Assert.True(puzzle.localPosition.x > released);
            session.Wait(2f);
            var bound = 1080f * 0.3f + 100f;
            Assert.InRange(puzzle.localPosition.x, bound, bound + 1f);

            // A tap at scale 1 glides back in to 4, the scale held before zooming out, within 1.5
            // s.
            session.Tap("Puzzle/Tap");
            session.Wait(1.5f);
            Assert.Equal(4f, puzzle.localScale.x);
        }
    }
}
