using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsThroughSplashToTheGalleryAndOffersTheCompactSubscription()
        {
            using var session = new Session();
            session.Wait(1f);
            Assert.NotNull(session.Find("Splash"));
            Assert.Contains("Sound: music Audio/BGM/millions_of_pixels", session.Output);

            session.Wait(2.5f);
            Assert.Null(session.Find("Splash"));
            Assert.NotNull(session.Find("Gallery/_galleryScrollView/_content/Cat/_button"));

            session.Wait(1f);
            session.Tap("SubscribeDialog/_closeButton");
            Assert.Contains("Analytics: Vip_Screen_is_Used {Session Number: 0, Chose: Closed}", session.Output);
        }
    }
}
