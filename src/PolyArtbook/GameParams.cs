/*
 * Collects fixed settings used across the app: links and a hashtag, Resources paths of prefabs,
 * and the in-app products with lookups between products and artwork bundle names. Each product id
 * is built from the app's bundle id, so AppProfile.Instance must be usable when InAppProducts is
 * first touched. Subscription state is worked out by asking the three subscription products.
 */
using System.Collections.Generic;
using Hive.InAppPurchases;
using Hive.LLSdk;
using UnityEngine;

namespace PolyArtbook
{
	public static class Const
	{
		public const float		WireframeLineWidth	= 1f;

		public static string	GameHashtag				= "#polyartbook";
		public static string	TermsOfUseUrl			= "http://www.artstudio.example/terms-of-use/";
		public static string	PrivacyPolicyUrl		= "http://www.artstudio.example/privacy-policy/";
		public static string	AutoRenewableSubscriptionPageUrl = "https://www.artstudio.example/auto-renewable-subscription-poly-art-android/";
	}

	/// <summary>
	/// Paths are relative to a Resources folder and carry no file extension, the form
	/// Resources.Load expects.
	/// </summary>
	public static class Prefabs
	{
		public const string		PreviewButton   = "Prefabs/Gallery/PreviewButton";				// Кнопка превью в Галерее
		public const string		BundleFrame     = "Prefabs/Gallery/BundleFrame";				// Рамка бандла работ 12 шт
		public const string		ButtonWaiter    = "Prefabs/Subscribe/ButtonWaiter";				// Кнопка активности
		public const string		PopupMessage    = "Prefabs/Common/PopupMessage";				// Поп-ап, появляющийся при покупке (в Магазине)
		public const string		NoWorksMessage  = "Prefabs/Gallery/NoWorksMessage";				// Сообщение об отсутствии работ в Галерее

		public const string		PolygonGlare    = "Prefabs/Gameplay/PolygonGlare";				// Полигон смены цвета при закраске (блик)
		public const string		PolygonGlow     = "Prefabs/Gameplay/PolygonGlow";				// Полигон свечения фрагментов

		public const string		Tutorial        = "Prefabs/Tutorial/Tutorial";					// Обучение

		/// <summary>
		/// Unlike the entries above, this is a static field and not a const, so it can be
		/// reassigned at run time.
		/// </summary>
		public static string	Announcer       = "Prefabs/Result/Announcer";					// Поздравление с завершением
	}

	public static class InAppProducts
	{
		/// <summary>
		/// Static fields initialize in the order written, so these products exist before the
		/// dictionaries and collection below use them. Moving a dictionary above them would insert
		/// null keys, which Dictionary rejects with an exception.
		/// </summary>
		public static readonly LLInAppProduct	WeeklyTrialSubscription		= new LLInAppProduct( "Weekly Trial Subscription", 8, GetProductId( "diamondweekly" ), InAppProductType.Subscription );
		public static readonly LLInAppProduct	MonthlySubscription			= new LLInAppProduct( "Monthly Subscription", 20, GetProductId( "diamondmonthly" ), InAppProductType.Subscription );
		public static readonly LLInAppProduct	YearlySubscription          = new LLInAppProduct( "Yearly Subscription", 60, GetProductId( "diamondyearly" ), InAppProductType.Subscription );
		public static readonly LLInAppProduct	Aquarium					= new LLInAppProduct( "Aquarium", 2, GetProductId( "aquarium" ), InAppProductType.ConsumablePurchase );
		public static readonly LLInAppProduct	AquariumDiscount			= new LLInAppProduct( "Aquarium Discount", 1, GetProductId( "aquariumdiscount" ), InAppProductType.ConsumablePurchase );
		public static readonly LLInAppProduct	Unicorns                    = new LLInAppProduct( "Unicorns", 2, GetProductId( "unicorns" ), InAppProductType.ConsumablePurchase );
		public static readonly LLInAppProduct	UnicornsDiscount            = new LLInAppProduct( "Unicorns Discount", 1, GetProductId( "unicornsdiscount" ), InAppProductType.ConsumablePurchase );

		/// <summary>
		/// Maps a product to its bundle name. The full-price and discount products of a bundle
		/// share one name, so either purchase resolves to the same bundle.
		/// </summary>
		public static readonly Dictionary<InAppProduct, string> Bundles = new Dictionary<InAppProduct, string>( )
		{
			{ Aquarium, "Aquarium" },
			{ AquariumDiscount, "Aquarium" },
			{ Unicorns, "Unicorns" },
			{ UnicornsDiscount, "Unicorns" }
		};

		/// <summary>
		/// Reverse lookup from a bundle name to its full-price product; the next dictionary gives
		/// the discount product.
		/// </summary>
		public static readonly Dictionary<string, InAppProduct> ArtworkBundles = new Dictionary<string, InAppProduct>( )
		{
			{  "Aquarium", InAppProducts.Aquarium },
			{ "Unicorns", InAppProducts.Unicorns },
		};
		
		public static readonly Dictionary<string, InAppProduct> DiscountArtworkBundles = new Dictionary<string, InAppProduct>( )
		{
			{ "Aquarium", InAppProducts.AquariumDiscount },
			{ "Unicorns", InAppProducts.UnicornsDiscount },
		};

		public static readonly InAppProductsCollection All = new InAppProductsCollection
		{
			InAppProducts.WeeklyTrialSubscription,
			InAppProducts.MonthlySubscription,
			InAppProducts.YearlySubscription,
			InAppProducts.Aquarium,
			InAppProducts.AquariumDiscount,
			InAppProducts.Unicorns,
			InAppProducts.UnicornsDiscount,
		};

		/// <summary>
		/// Joins the bundle id and the alias, so a bundle id of a.b with the alias aquarium gives
		/// a.b.iap.aquarium.
		/// </summary>
		static string GetProductId( string productAlias )
		{
			return string.Format( "{0}.iap.{1}", AppProfile.Instance.BundleId, productAlias );
		}

		public static bool SubscriptionActive
		{
			// True when any one of the three subscriptions is active.
			get { return WeeklyTrialSubscription.SubscriptionActive || MonthlySubscription.SubscriptionActive || YearlySubscription.SubscriptionActive; }
		}

		public static bool TrialSubscriptionAvailable
		{
			// Stays true only while no purchasing date is recorded for the weekly trial product.
			get { return WeeklyTrialSubscription.SubscriptionPurchasingDate == null; }
		}
	}
}
