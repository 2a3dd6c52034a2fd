/*
 * Covers each way a locked gallery entry opens: a rewarded video or the subscription for premium
 * pictures, a follow for social ones, a count of videos for locked ones, and videos, invites or
 * purchases for bundles. AdvertisingManager.VideosAvailable and InAppPurchases.AnswerPaid are
 * static switches, set before the tap they should affect. Unlocks are read back through
 * Serializable<MeshStateData>.Load and the gallery's labels.
 */
using Hive.LLSdk;
using PolyArtbook.Serialization;
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class UnlockTests
    {
        [Fact]
        public void APremiumPictureOpensByAVideoOrOffersTheSubscription()
        {
            using var session = new Session();
            session.StartAtGallery();
            Assert.NotNull(session.Find("Peacock/_premiumLabel"));
            // With no video available, the premium picture goes straight to the subscription
            // dialog, titled GET PREMIUM.
            AdvertisingManager.VideosAvailable = false;
            session.Tap("Peacock/_button");
            Assert.Equal("GET PREMIUM", session.Get<TextLabel>("SubscribeDialog/_title/_label").Text);
            session.Tap("SubscribeDialog/_closeButton");
            Assert.Contains("Analytics: Vip_Screen_is_Used {Session Number: 0, Chose: Closed}", session.Output);

            AdvertisingManager.VideosAvailable = true;
            session.Tap("Peacock/_button");
            session.Tap("OpenPremiumContentDialog/_videoButton");
            Assert.Contains("Ads: rewarded video PremiumContent", session.Output);
            // The unlock is saved as soon as the video ends; the picture itself opens within the
            // next two seconds.
            Assert.True(Serializable<MeshStateData>.Load("Peacock").Unlocked);
            session.Wait(2f);
            Assert.NotNull(session.Gameplay);
        }

        [Fact]
        public void ATapUnderAnOpenDialogIsDropped()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Tap("Peacock/_button");
            // This tap lands while OpenPremiumContentDialog is open, so it is dropped and no
            // gameplay starts.
            session.Tap("Cat/_button");
            session.Wait(2f);
            Assert.Contains("Touch: _button is under OpenPremiumContentDialog, dropped", session.Output);
            Assert.Null(session.Gameplay);
        }

        [Fact]
        public void ASocialPictureAsksToFollowAndThenOpens()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Tap("Parrot/_button");
            // Closing the social dialog leaves the picture shut; only the follow button opens it.
            session.Tap("SocialDialog/_closeButton");
            Assert.Null(session.Find("SocialDialog"));
            Assert.Null(session.Gameplay);

            session.Tap("Parrot/_button");
            session.Tap("SocialDialog/_followButton");
            Assert.Contains("Application: open https://www.example.com/polyartbook", session.Output);
            session.Wait(2f);
            Assert.NotNull(session.Gameplay);
        }

        [Fact]
        public void ALockedPictureCountsDownOneAVideoAndOpensAtZero()
        {
            using var session = new Session();
            session.StartAtGallery();
            // Each tap plays one video and logs it. The first moves the label from 0/2 to 1/2; the
            // picture opens on the second, when the saved Locked count reaches 0.
            session.Tap("Deer/_button");
            Assert.Contains("Analytics: Ads_is_watch {Element Name: Deer}", session.Output);
            Assert.Equal("1/2", session.Get<TextLabel>("Deer/_videoLabel/_label").Text);
            session.Wait(2f);
            Assert.Null(session.Gameplay);

            session.Tap("Deer/_button");
            session.Wait(2f);
            Assert.NotNull(session.Gameplay);
            Assert.Equal(0, Serializable<MeshStateData>.Load("Deer").Locked);
        }

        [Fact]
        public void WithNoVideoAvailableAMessageSaysSoAndNothingUnlocks()
        {
            using var session = new Session();
            session.StartAtGallery();
            // A failed video only shows a message and leaves the counter at 0/2.
            AdvertisingManager.VideosAvailable = false;
            session.Tap("Deer/_button");
            Assert.Equal("No video is available right now. Please try again later.", session.Get<TextLabel>("MessageDialog/_message").Text);
            session.Tap("MessageDialog/_okButton");
            Assert.Null(session.Find("MessageDialog"));
            Assert.Equal("0/2", session.Get<TextLabel>("Deer/_videoLabel/_label").Text);
        }

        [Fact]
        public void BundlesUnlockByVideosAndInvitesAndTheirPartsPopIn()
        {
            using var session = new Session();
            session.StartAtGallery();
            session.Tap("Garden (Bundle)/_playVideoButton");
            Assert.Equal("1/2", session.Get<TextLabel>("Garden (Bundle)/_videoLabel/_label").Text);
            // Counts pop-in clicks before the unlock, so the later checks measure only the new
            // ones.
            var sounds = PopInSounds(session);
            session.Tap("Garden (Bundle)/_playVideoButton");
            Assert.Contains("Analytics: Picture_pack_unlocked {Session Number: 0, Name: Garden, Type: Video, Sale: False}", session.Output);
            Assert.NotNull(session.Find("Gallery/Flasher/_flash"));
            session.Wait(1f);
            Assert.Null(session.Find("Garden (Bundle)"));
            Assert.NotNull(session.Find("_content/Rose/_newLabel"));
            Assert.NotNull(session.Find("_content/Tulip/_newLabel"));
            // Each of Garden's two pictures pops in with one click sound.
            Assert.Equal(sounds + 2, PopInSounds(session));

            session.Tap("Friends (Bundle)/_inviteButton");
            // Garden's parts pop in again when it was unlocked less than two seconds ago.
            var again = session.Find("_content/Rose").transform.localScale == Vector3.zero ? 2 : 0;
            Assert.Contains("Application: open https://www.example.com/polyartbook/invite", session.Output);
            session.Wait(1f);
            Assert.NotNull(session.Find("_content/Dog"));
            Assert.NotNull(session.Find("_content/Rabbit"));
            // The expected clicks are two for Garden, two for Dog and Rabbit, and two more if
            // Garden replayed.
            Assert.Equal(sounds + 4 + again, PopInSounds(session));
        }

        /// <summary>
        /// Splitting on the sound line yields one more piece than it has occurrences, e.g. two
        /// clicks give three pieces, hence the minus one.
        /// </summary>
        private static int PopInSounds(Session session) => session.Output.Split("Sound: pixel_art_menu_click_01").Length - 1;

        [Fact]
        public void UnpaidPurchasesAndSubscriptionsLeaveBundlesLocked()
        {
            using var session = new Session();
            session.StartAtGallery();
            // AnswerPaid is not set in this test, and the store answers unpaid for both the bundle
            // and the subscription.
            session.Tap("Aquarium (Bundle)/_purchaseButton");
            Assert.Contains("Store: purchase com.example.polyartbook.iap.aquarium: unpaid", session.Output);

            // Without premium the subscription bundle's button reads SUBSCRIBE and opens the
            // subscribe dialog rather than the bundle.
            Assert.Equal("SUBSCRIBE", session.Get<TextLabel>("Jungle (Bundle)/_subscribeButtonText/_label").Text);
            session.Tap("Jungle (Bundle)/_subscribeButton");
            session.Tap("SubscribeDialog/_weekButton");
            Assert.Contains("Store: purchase com.example.polyartbook.iap.diamondweekly: unpaid", session.Output);
            session.Tap("SubscribeDialog/_closeButton");
            session.Wait(1f);
            Assert.NotNull(session.Find("Aquarium (Bundle)"));
            Assert.NotNull(session.Find("Jungle (Bundle)"));
            Assert.Null(session.Find("_content/Tiger"));
        }
    }
}
