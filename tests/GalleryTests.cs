/*
 * Drives the gallery through a test Session with taps, drags, waits and single engine frames. It
 * then checks the layout, switching between the gallery and My Works pages, banner paging and list
 * scrolling. It also checks how started and finished pictures are listed. Each test builds its own
 * Session with using, so it is disposed at the end. Both tests set Gallery.UpdateScrollViews and
 * run one Engine.Frame, then check that the lists still show the same offsets, messages and
 * rotating frames as before.
 */
using System.Linq;
using TouchScript;
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class GalleryTests
    {
        [Fact]
        public void ListsArtworksAndLockedBundlesSwitchesPagesSwipesBannersAndScrolls()
        {
            using var session = new Session();
            session.StartAtGallery();
            // Before any scrolling, the first two artworks must sit in the screen band from y 1500
            // to 1920.
            Assert.All(new[] { "Cat", "Fox" }, name => Assert.InRange(session.ScreenOf(session.Find(name).transform.position).y, 1500f, 1920f));
            var lion = session.Get<RectTransform>("_content/Lion");
            Assert.Equal(new Vector2(940f, 1120f), lion.sizeDelta);
            Assert.Equal(new Vector2(0f, -1715f), lion.anchoredPosition);
            Assert.Equal(new Vector2(270f, -855f), session.Get<RectTransform>("_content/Whale").anchoredPosition);
            // The Aquarium bundle is listed with its purchase button, since it is still locked at
            // a fresh start.
            Assert.NotNull(session.Find("_content/Aquarium (Bundle)/_purchaseButton"));
            Assert.Null(session.Find("_content/Fish"));
            // A fresh player has no started works, so My Works holds only its empty message.
            Assert.NotNull(session.Find("Gallery/_myWorksScrollView/NoWorksMessage"));

            session.Tap("_toMyWorks");
            // Half a second lets the page slide finish before positions are read.
            session.Wait(0.5f);
            Assert.Equal(0f, session.Find("_myWorksScrollView").transform.localPosition.x);
            // Switching pages moves both scroll views together, so while My Works sits at x 0 the
            // gallery rests one page to the left.
            Assert.Equal(-1080f, session.Find("_galleryScrollView").transform.localPosition.x);
            // Setting the flag and running one frame must leave My Works where it is and must not
            // add a second empty message.
            Gallery.UpdateScrollViews = true;
            Engine.Frame();
            Assert.Equal(0f, session.Find("_myWorksScrollView").transform.localPosition.x);
            var myWorks = session.Find("_myWorksScrollView").transform;
            Assert.Single(Enumerable.Range(0, myWorks.childCount), i => myWorks.GetChild(i).name == "NoWorksMessage");
            session.Tap("_toGallery");
            session.Wait(0.5f);
            Assert.Equal(0f, session.Find("_galleryScrollView").transform.localPosition.x);

            var banners = session.Find("_bannerPageSelector");
            // A drag of 700 pixels to the left on the banner strip, then release and one second of
            // settling, has to leave the first PageSelector on page 2.
            TouchManager.Touch(banners);
            TouchManager.Move(session.ScreenOf(banners.transform.position) + new Vector2(-700f, 0f));
            TouchManager.Release();
            session.Wait(1f);
            Assert.Equal(2, banners.GetComponents<PageSelector>()[0].currentPageNumber);

            var content = session.Find("_galleryScrollView/_content").transform;
            var top = content.localPosition.y;
            var list = session.Find("_galleryScrollView/_transformGesture");
            // Dragging the list up by 500 screen pixels must move its content by exactly 500 local
            // units once the half-second wait is over.
            TouchManager.Touch(list);
            TouchManager.Move(session.ScreenOf(list.transform.position) + new Vector2(0f, 500f));
            TouchManager.Release();
            session.Wait(0.5f);
            Assert.Equal(top + 500f, content.localPosition.y);
        }

        [Fact]
        public void StartedWorksAreListedAndFinishedOnesGetRotatingFrames()
        {
            using var session = new Session();
            session.StartAtGallery();
            // At a fresh start no picture is finished, so Fox has no frame yet.
            Assert.Null(session.Find("_content/Fox/_frame0"));
            session.Open("Cat");
            // Placing one piece in Cat and going back marks it started without finishing it; the
            // two-second wait lets the return to the gallery complete.
            session.Place();
            session.Back();
            session.Wait(2f);
            session.Open("Fox");
            session.FinishPicture();

            // Five seconds cover the result screen before its exit button is tapped, and one more
            // second covers the return to the gallery.
            session.Wait(5f);
            session.Tap("ResultScreen/_exitButton");
            session.Wait(1f);
            // Cat and Fox are the two started works, so My Works lays them out side by side in one
            // row, exactly one cell width apart.
            var cat = session.Find("_myWorksScrollView/_content/Cat").transform.localPosition;
            var fox = session.Find("_myWorksScrollView/_content/Fox").transform.localPosition;
            Assert.Equal(cat.y, fox.y);
            Assert.Equal(Gallery.CELL_SIZE.x, System.Math.Abs(fox.x - cat.x));
            Assert.Null(session.Find("NoWorksMessage"));
            // Only the finished Fox gets frames, and its frame shows in both the gallery and My
            // Works.
            var frames = new[] { session.Find("_galleryScrollView/_content/Fox/_frame1"), session.Find("_myWorksScrollView/_content/Fox/_frame1") };
            Assert.All(frames, frame => Assert.True(frame.activeInHierarchy));

            // After five seconds, at least one of the two frames must have turned away from 0
            // degrees.
            session.Wait(5f);
            Assert.Contains(frames, frame => frame.transform.localEulerAngles.z != 0f);

            Gallery.UpdateScrollViews = true;
            Engine.Frame();
            // The frames are looked up again after the refresh, so the rotation check runs on
            // whatever objects the lists hold now.
            frames = new[] { session.Find("_galleryScrollView/_content/Fox/_frame1"), session.Find("_myWorksScrollView/_content/Fox/_frame1") };
            session.Wait(5f);
            Assert.Contains(frames, frame => frame.transform.localEulerAngles.z != 0f);
        }
    }
}
