/*
 * Wraps the LLSdk AdvertisingManager singleton with premium checks for interstitials, rewarded
 * videos, cross-promo and banners. Show methods report an outcome through an optional bool
 * callback: true for a shown or skipped ad, false when no ad is available. DisableAds, called when
 * a player becomes premium, hides the banner and turns off all three ad types.
 */
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using System;

namespace PolyArtbook
{
    public static class AdsHelper
    {
        public static bool HasInterstitial
        {
            get
            {
                return SingletonMonoBehaviour<AdvertisingManager>.Instance.IsInterstitialAvailable(string.Empty);
            }
        }
        public static void ShowInterstitial(string analyticsKey, Action<bool> callback = null)
        {
            // Premium players skip the interstitial, but the callback still receives true, so
            // callers treat it as a success.
            if (StorageFileSingleton<Serialization.Player>.Instance.PremiumAccount)
            {
                if (callback != null)
                {
                    callback(true);
                }

                return;
            }

            // When nothing is loaded, the callback receives false and the manager is not called.
            if (!HasInterstitial)
            {
                if (callback != null)
                {
                    callback(false);
                }

                return;
            }

            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowInterstitial(analyticsKey, callback);
        }

        public static bool HasRewardedVideo
        {
            get
            {
                return SingletonMonoBehaviour<AdvertisingManager>.Instance.IsVideoAvailable(string.Empty);
            }
        }
        /// <summary>
        /// Unlike interstitials, rewarded videos have no premium bypass. Premium players still see
        /// the video.
        /// </summary>
        public static void ShowRewaredVideo(string analyticsKey, Action<bool> callback)
        {
            if (!HasRewardedVideo)
            {
                if (callback != null)
                {
                    callback(false);
                }

                return;
            }

            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowVideo(string.Empty, analyticsKey, callback);
        }
        public static void ShowRewaredVideoOrMessage(string analyticsKey, Action<bool> callback)
        {
            // When no video is ready, the player sees a localized message. The callback receives
            // false only after the dialog closes, whatever button closed it.
            if (!HasRewardedVideo)
            {
                MessageDialog.Show(new MessageDialog.Data()
                {
                    caption = string.Empty,
                    message = SmartLocalization.LanguageManager.Instance.GetTextValue("Common.VideoIsNotAvailable"),
                    okButtonText = SmartLocalization.LanguageManager.Instance.GetTextValue("Common.OK")
                },
                (dialog, result) =>
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                });
            }
            else
            {
                ShowRewaredVideo(analyticsKey, callback);
            }
        }

        public static bool HasCrossPromo
        {
            get
            {
                return SingletonMonoBehaviour<AdvertisingManager>.Instance.IsCrossPromoAvailable;
            }
        }
        public static void ShowCrossPromo()
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowCrossPromo(0, 0);
        }

        /// <summary>
        /// This forwards add and remove straight to the manager's static event, so handlers must be
        /// removed here or there to stop notifications.
        /// </summary>
        public static event Action<bool> BannerVisibilityChanged
        {
            add { AdvertisingManager.OnBannerVisibilityChanged += value; }
            remove { AdvertisingManager.OnBannerVisibilityChanged -= value; }
        }
        public static bool BannerShown
        {
            get
            {
                return SingletonMonoBehaviour<AdvertisingManager>.Instance.IsBannerShowing;
            }
        }
        public static void ShowBanner()
        {
            // Banners are shown only to non-premium players. HideBanner below works for everyone.
            if (!StorageFileSingleton<Serialization.Player>.Instance.PremiumAccount)
            {
                SingletonMonoBehaviour<Hive.LLSdk.AdvertisingManager>.Instance.ShowBanner();
            }
        }
        public static void HideBanner()
        {
            SingletonMonoBehaviour<Hive.LLSdk.AdvertisingManager>.Instance.HideBanner();
        }

        public static void DisableAds()
        {
            // Does nothing unless the player is premium, so it cannot turn ads off for a free
            // account.
            if (!StorageFileSingleton<Serialization.Player>.Instance.PremiumAccount)
            {
                return;
            }

            HideBanner();
            SingletonMonoBehaviour<Hive.LLSdk.AdvertisingManager>.Instance.EnableCrossPromo = false;
            SingletonMonoBehaviour<Hive.LLSdk.AdvertisingManager>.Instance.EnableInterstitial = false;
            SingletonMonoBehaviour<Hive.LLSdk.AdvertisingManager>.Instance.EnableBanner = false;
        }
    }
}
