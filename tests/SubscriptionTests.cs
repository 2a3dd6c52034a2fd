/*
 * Buys the weekly subscription with purchases answered as paid, then checks that premium removes
 * ads and premium labels and opens subscription bundles. InAppPurchases.AnswerPaid is set before
 * the purchase tap because it decides whether the store reports the purchase as paid.
 */
using Hive.InAppPurchases;
using Xunit;

namespace PolyArtbook.Tests
{
    public class SubscriptionTests
    {
        [Fact]
        public void WithPremiumThereAreNoAdsAndPremiumPicturesAndBundlesOpen()
        {
            using var session = new Session();
            session.StartAtGallery();
            InAppPurchases.AnswerPaid = true;
            session.Tap("_banners/_getNowButton");
            session.Tap("SubscribeDialog/_weekButton");
            Assert.Contains("Store: purchase com.example.polyartbook.iap.diamondweekly: paid", session.Output);
            Assert.Contains("Analytics: Vip_Screen_is_Used {Session Number: 0, Chose: Weekly}", session.Output);
            Assert.Contains("Analytics: Purchase_has_come {Session Number: 0, Vip Memvership: Standart}", session.Output);
            Assert.True(session.Player.PremiumAccount);

            Assert.Null(session.Find("Peacock/_premiumLabel"));
            // Purchasable bundles still show their price and a save label; only the subscription
            // bundle changes to GET NOW and opens on a tap.
            Assert.NotNull(session.Find("Aquarium (Bundle)/_save50Label"));
            Assert.Equal("$1", session.Get<TextLabel>("Aquarium (Bundle)/_purchaseButton/_label").Text);
            Assert.Equal("GET NOW", session.Get<TextLabel>("Jungle (Bundle)/_subscribeButtonText/_label").Text);
            session.Tap("Jungle (Bundle)/_subscribeButton");
            Assert.Contains("Analytics: Picture_pack_unlocked {Session Number: 0, Name: Jungle, Type: Premium, Sale: True}", session.Output);
            session.Wait(1f);
            Assert.NotNull(session.Find("_content/Tiger"));

            session.Open("Peacock");
            // With premium the puzzle container sits at y 100, against 20 without it.
            Assert.Equal(100f, session.Gameplay.PuzzleContainer.localPosition.y);
            Assert.DoesNotContain("Ads: banner shown", session.Output);
            session.FinishPicture();

            // Six seconds is past the 4.8 s at which PlayTests sees the completion interstitial,
            // so the missing interstitial here is due to premium.
            session.Wait(6f);
            Assert.DoesNotContain("Ads: interstitial", session.Output);
            session.Tap("ResultScreen/_exitButton");
            session.Wait(2f);
            // Leaving the result screen goes back to a gallery without the banner area.
            Assert.Null(session.Find("_banners"));
        }
    }
}
