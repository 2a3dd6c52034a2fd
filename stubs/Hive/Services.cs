// Plain stand-ins for the services behind Hive (Hive, Hive.InAppPurchases, Hive.LLSdk,
// Hive.Fabric): the store, the LLSdk with its ads and analytics data, Fabric, local
// notifications, the device's share sheet and its model. Each prints what it is asked to do. The
// store answers every purchase unpaid, and no subscription is active, unless a test's own call
// sets InAppPurchases.AnswerPaid; ads are available and watched unless a test says otherwise.
using System;
using System.Collections;
using System.Linq;
using Hive.Foundation;
using Hive.InAppPurchases;
using UnityEngine;

namespace Hive
{
    public static class iPhone
    {
        public static bool IsIPhoneX => false;
    }

    public static class LocalNotifications
    {
        /// <summary>Replaces a notification scheduled under the same key.</summary>
        public static void Schedule(string key, string text, DateTime time) =>
            Debug.Log($"Notifications: {key} at {time:yyyy-MM-dd HH:mm}: {text}");

        public static void CancelAll() => Debug.Log("Notifications: cancel all");
    }

    public static class NativeShare
    {
        public static void Share(Texture2D image, string text) =>
            Debug.Log($"Share: {image.name} {image.width}x{image.height} \"{text}\"");
    }
}

namespace Hive.InAppPurchases
{
    public enum InAppProductType
    {
        Subscription,
        ConsumablePurchase,
    }

    public class InAppProduct
    {
        private readonly int _price;

        public InAppProduct(string id, InAppProductType type, int price)
        {
            Id = id;
            Type = type;
            _price = price;
        }

        public string Id { get; }
        public InAppProductType Type { get; }
        public string LocalizedPrice => "$" + _price;
        public bool SubscriptionActive { get; internal set; }
        public DateTime? SubscriptionPurchasingDate { get; internal set; }
    }

    public class InAppProductsCollection : System.Collections.Generic.List<InAppProduct>
    {
    }

    public static class InAppPurchases
    {
        private static InAppProduct[] _products = new InAppProduct[0];

        static InAppPurchases()
        {
            Engine.Resetting += () =>
            {
                SubscriptionsChanged = null;
                IsLoaded = AnswerPaid = false;
                foreach (var product in _products)
                {
                    product.SubscriptionActive = false;
                    product.SubscriptionPurchasingDate = null;
                }
            };
        }

        /// <summary>Raised once the store has reported its products, and on each subscription bought.</summary>
        public static event Action<InAppProduct[]> SubscriptionsChanged;

        public static bool IsLoaded { get; private set; }

        /// <summary>A test's own switch: purchases answer paid. Nothing else sets it.</summary>
        public static bool AnswerPaid { get; set; }

        public static HostBuilder AddInAppPurchase(this HostBuilder builder, InAppProductsCollection products) => builder.Add(() =>
        {
            _products = products.ToArray();
            Debug.Log($"Store: {_products.Length} products");
            Game.Instance.StartCoroutine(Report());
        });

        private static IEnumerator Report()
        {
            yield return null;
            IsLoaded = true;
            SubscriptionsChanged?.Invoke(_products);
        }

        public static void Purchase(InAppProduct product, Action<bool> callback)
        {
            Debug.Log($"Store: purchase {product.Id}: " + (AnswerPaid ? "paid" : "unpaid"));
            if (AnswerPaid && product.Type == InAppProductType.Subscription)
            {
                product.SubscriptionActive = true;
                product.SubscriptionPurchasingDate = DateTime.UtcNow;
                SubscriptionsChanged?.Invoke(_products);
            }

            callback(AnswerPaid);
        }
    }
}

namespace Hive.LLSdk
{
    public class LLInAppProduct : InAppProduct
    {
        public LLInAppProduct(string name, int price, string id, InAppProductType type) : base(id, type, price)
        {
        }
    }

    /// <summary>Counts the app's sessions, each when it ends: the app goes to the background.</summary>
    public class LLAnalyticsData
    {
        public int AppSessionsCount;
    }

    public class AdvertisingManagerSettings
    {
        public bool AutoshowCrossPromoOnStart;
        public float AutoshowCrossPromoOnStartDelay = 3f;
        public bool EnableCrossPromo = true;
        public bool EnableInterstitial = true;
        public bool EnableBanner = true;
    }

    public class LLSdkExtension
    {
        public LLAnalyticsData AnalyticsData { get; set; } = new LLAnalyticsData();
        public AdvertisingManagerSettings AdvertisingManagerSettings { get; } = new AdvertisingManagerSettings();
    }

    public static class LLSdkHost
    {
        public static HostBuilder AddLLSdk(this HostBuilder builder, Action<LLSdkExtension> configure) => builder.Add(() =>
        {
            var settings = new LLSdkExtension();
            HiveFoundation.Instance.Pause += () => settings.AnalyticsData.AppSessionsCount++;
            configure(settings);
            AppProfile.Instance.LLSdk = settings;
            var ads = SingletonMonoBehaviour<AdvertisingManager>.Instance;
            var adSettings = settings.AdvertisingManagerSettings;
            ads.EnableCrossPromo = adSettings.EnableCrossPromo;
            ads.EnableInterstitial = adSettings.EnableInterstitial;
            ads.EnableBanner = adSettings.EnableBanner;
            if (adSettings.AutoshowCrossPromoOnStart)
            {
                ads.StartCoroutine(ads.AutoshowCrossPromo(adSettings.AutoshowCrossPromoOnStartDelay));
            }
        });
    }

    public class AdvertisingManager : SingletonMonoBehaviour<AdvertisingManager>
    {
        static AdvertisingManager()
        {
            Engine.Resetting += () =>
            {
                OnBannerVisibilityChanged = null;
                InterstitialsAvailable = VideosAvailable = true;
            };
        }

        public static event Action<bool> OnBannerVisibilityChanged;

        /// <summary>A test's own switches; ads are available otherwise.</summary>
        public static bool InterstitialsAvailable { get; set; } = true;
        public static bool VideosAvailable { get; set; } = true;

        public bool EnableCrossPromo { get; set; } = true;
        public bool EnableInterstitial { get; set; } = true;
        public bool EnableBanner { get; set; } = true;
        public bool IsBannerShowing { get; private set; }
        public bool IsCrossPromoAvailable => EnableCrossPromo;

        public bool IsInterstitialAvailable(string placement) => EnableInterstitial && InterstitialsAvailable;

        public bool IsVideoAvailable(string placement) => VideosAvailable;

        public void ShowInterstitial(string analyticsKey, Action<bool> callback)
        {
            Debug.Log("Ads: interstitial " + analyticsKey);
            callback?.Invoke(true);
        }

        public void ShowVideo(string placement, string analyticsKey, Action<bool> callback)
        {
            Debug.Log("Ads: rewarded video " + analyticsKey);
            callback?.Invoke(true);
        }

        public void ShowCrossPromo(int x, int y) => Debug.Log("Ads: cross promo");

        internal IEnumerator AutoshowCrossPromo(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (IsCrossPromoAvailable)
            {
                ShowCrossPromo(0, 0);
            }
        }

        public void ShowBanner() => SetBanner(EnableBanner);

        public void HideBanner() => SetBanner(false);

        private void SetBanner(bool shown)
        {
            if (IsBannerShowing != shown)
            {
                IsBannerShowing = shown;
                Debug.Log("Ads: banner " + (shown ? "shown" : "hidden"));
                OnBannerVisibilityChanged?.Invoke(shown);
            }
        }
    }
}

namespace Hive.Fabric
{
    public static class FabricHost
    {
        public static HostBuilder AddFabric(this HostBuilder builder) => builder.Add(() => Debug.Log("Fabric: init"));
    }
}

namespace Facebook.Unity
{
    /// <summary>Stand-in for the Facebook SDK that Hive starts.</summary>
    public static class FacebookHost
    {
        public static HostBuilder AddFacebook(this HostBuilder builder) => builder.Add(() => Debug.Log("Facebook: init"));
    }
}
