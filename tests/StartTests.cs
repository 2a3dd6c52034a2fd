using Xunit;

namespace PolyArtbook.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsThroughSplashToTheGalleryAndOffersCompactThenPopupSubscriptions()
        {
            using var session = new Session();
            session.Wait(1f);
            Assert.NotNull(session.Find("Splash/_backMeshes"));
            Assert.Contains("Sound: music Audio/BGM/millions_of_pixels", session.Output);

            session.Wait(2.5f);
            Assert.Null(session.Find("Splash"));
            Assert.NotNull(session.Find("Gallery/_galleryScrollView/_content/Cat/_button"));
            Assert.Null(session.Find("SubscribeDialog"));

            session.Wait(1f);
            Assert.Equal("TRY PREMIUM", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
            session.Tap("SubscribeDialog/_closeButton");
            Assert.Contains("Analytics: Vip_Screen_is_Used {Session Number: 0, Chose: Closed}", session.Output);

            session.Restart();
            session.Wait(4.5f);
            Assert.Equal("TRY PREMIUM", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
            session.Restart();
            session.Wait(4.5f);
            Assert.Equal("PREMIUM OFFER", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
        }
    }
}
