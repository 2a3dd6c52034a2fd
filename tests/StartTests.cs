/*
 * Follows app start by time: the splash and its music at 1 s, the gallery by 3.5 s, and the
 * subscription offer at 4.5 s. Restart begins another session for the same player. In the second
 * session the cross promo appears first, and in the third the offer has a different title.
 */
using Xunit;

namespace PolyArtbook.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsThroughSplashToTheGalleryAndOffersCompactThenPopupSubscriptionsAfterTheCrossPromo()
        {
            using var session = new Session();
            session.Wait(1f);
            Assert.NotNull(session.Find("Splash/_backMeshes"));
            Assert.Contains("Sound: music Audio/BGM/millions_of_pixels", session.Output);

            session.Wait(2.5f);
            Assert.Null(session.Find("Splash"));
            Assert.NotNull(session.Find("Gallery/_galleryScrollView/_content/Cat/_button"));
            // At 3.5 s the gallery is up but the offer has not yet shown.
            Assert.Null(session.Find("SubscribeDialog"));

            session.Wait(1f);
            Assert.Equal("TRY PREMIUM", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
            session.Tap("SubscribeDialog/_closeButton");
            Assert.Contains("Analytics: Vip_Screen_is_Used {Session Number: 0, Chose: Closed}", session.Output);
            // The first session shows no cross promo at all.
            Assert.DoesNotContain("Ads: cross promo", session.Output);

            // From the second session the cross promo shows at 3 s, half a second before the offer.
            session.Restart();
            session.Wait(3.25f);
            Assert.Contains("Ads: cross promo", session.Output);
            Assert.Null(session.Find("SubscribeDialog"));
            session.Wait(1.25f);
            Assert.Equal("TRY PREMIUM", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
            // The third session at 4.5 s shows the popup offer with its own title instead of the
            // compact one.
            session.Restart();
            session.Wait(4.5f);
            Assert.Equal("PREMIUM OFFER", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
        }
    }
}
