/*
 * Sends custom Unity Analytics events for picture results, share attempts, subscription screen
 * use, purchases, pack unlocks, ad views and ratings. Most events attach the app session count
 * from the stored Player singleton, so that storage must be loaded before any call. Picture and
 * share event names are built from the artwork Type plus a "_For_Video" suffix. VipScreenIsUsed
 * turns a product string into a SubscriptionSelect and, for any choice other than Closed, also
 * sends the purchase event.
 */
using Hive.IO.StorageFiles;
using System;
using UnityEngine;
using UnityEngine.Analytics;

public static class Analytics
{
    public enum SharingDestination
    {
        Instagram,
        Native,
        Local,
    }

    /// <summary>
    /// Shared payload for the fail and finish events: the session number and the picture name,
    /// under the event name the caller has already built.
    /// </summary>
    private static void PictureResult(string eventName, string pictureName)
    {
        AnalyticsEvent.Custom(eventName, new System.Collections.Generic.Dictionary<string, object>()
        {
            { "Session Number", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.VeltanoAnalyticsData.AppSessionsCount},
            { "Picture Name", pictureName}
        });
    }
    /// <summary>
    /// The suffix is added when the artwork has Locked above zero or a non-empty SocialLink. With
    /// Locked 0 and SocialLink null or "", the result is empty and the event name has no suffix.
    /// </summary>
    private static string ArtworkForVideoOrSocialActionPostfix(PolyArtbook.ArtworkData artworkData)
    {
        return (artworkData.Locked > 0 || !string.IsNullOrEmpty(artworkData.SocialLink)) ? "_For_Video" : string.Empty;
    }

    public static void FailPictureResult(PolyArtbook.ArtworkData artworkData)
    {
        // For a locked artwork whose Type prints as T, the event name becomes
        // "Fail_T_Picture_Result_For_Video".
        PictureResult(string.Format("Fail_{0}_Picture_Result{1}", artworkData.Type, ArtworkForVideoOrSocialActionPostfix(artworkData)), artworkData.Name);
    }
    public static void ComlitedPictureResult(PolyArtbook.ArtworkData artworkData)
    {
        PictureResult(string.Format("Comlited_{0}_Picture_Result{1}", artworkData.Type, ArtworkForVideoOrSocialActionPostfix(artworkData)), artworkData.Name);
    }

    public static void AttemtToShare(PolyArtbook.ArtworkData artworkData, SharingDestination sharingDestination, bool hashtagUsed)
    {
        // Uses the same name pattern as the picture events. The payload adds the player's finished
        // and shared counts, the destination enum and whether a hashtag was used.
        AnalyticsEvent.Custom(string.Format("Attemt_to_Share_{0}{1}", artworkData.Type, ArtworkForVideoOrSocialActionPostfix(artworkData)),
            new System.Collections.Generic.Dictionary<string, object>()
            {
                { "Session Number", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.VeltanoAnalyticsData.AppSessionsCount},
                { "Picture Name", artworkData.Name},
                { "Finished Count", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.FinishedCount},
                { "Shared Count", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.SharedCount},
                { "Sharing Destination", sharingDestination},
                { "Hashtag", hashtagUsed}
            });
    }

    public enum SubscriberType
    {
        PR,
        Standart
    }

    public enum SubscriptionSelect
    {
        Weekly,
        Monthly,
        Year,
        Closed
    }

    public static void VipScreenIsUsed(string result, SubscriberType subscriberType)
    {
        // Closed is the fallback, so any unmatched result string ends up as Closed. In C# this
        // includes null, because a switch on a null string falls through to default.
        SubscriptionSelect select = SubscriptionSelect.Closed;

        switch (result)
        {
            case "WEEK_SUBSCRIPTION":
                select = SubscriptionSelect.Weekly;
                break;
            case "MONTH_SUBSCRIPTION":
                select = SubscriptionSelect.Monthly;
                break;
            case "YEAR_SUBSCRIPTION":
                select = SubscriptionSelect.Year;
                break;
            default:
                break;
        }

        AnalyticsEvent.Custom("Vip_Screen_is_Used", new System.Collections.Generic.Dictionary<string, object>()
            { { "Session Number", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.VeltanoAnalyticsData.AppSessionsCount},
                { "Chose", select } });

        // Only an actual subscription choice also sends Purchase_has_come. Closing the screen
        // sends only the Vip_Screen_is_Used event.
        if (select != SubscriptionSelect.Closed)
        {
            PurchaseHasCome(subscriberType);
        }
    }

    public static void PurchaseHasCome(SubscriberType subscriberType)
    {
        AnalyticsEvent.Custom("Purchase_has_come", new System.Collections.Generic.Dictionary<string, object>()
        {   { "Session Number", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.VeltanoAnalyticsData.AppSessionsCount},
            { "Vip Memvership", subscriberType}
        });
    }

    public static void PicturePackUnlocked(PolyArtbook.ArtworkData data)
    {
        AnalyticsEvent.Custom("Picture_pack_unlocked", new System.Collections.Generic.Dictionary<string, object>()
        {
            { "Session Number", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.VeltanoAnalyticsData.AppSessionsCount},
            { "Name", data.Name },
            { "Type", data.AssetBundleData.Type },
            { "Sale", StorageFileSingleton<PolyArtbook.Serialization.Player>.Instance.PremiumAccount },
        });
    }

    public static void AdsIsWatch(string stuffName)
    {
        AnalyticsEvent.Custom("Ads_is_watch", new System.Collections.Generic.Dictionary<string, object>()
        {
            { "Element Name", stuffName },
        });
    }

    public static void GameIsRated()
    {
        // This is the only event here that is sent with no data dictionary.
        AnalyticsEvent.Custom("Game_is_rated", null);
    }
}
