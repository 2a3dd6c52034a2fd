/*
 * Shows the three subscription offers and reports how the dialog ended, first to analytics and
 * then to the optional callback. The type picks the title key and the analytics subscriber type:
 * Default counts as standard, and Compact and Popup count as PR. The link buttons open the terms,
 * privacy and subscription pages without closing the dialog.
 */
using System;
using Hive;
using Hive.InAppPurchases;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// Offers the weekly, monthly and yearly subscriptions; its result names the one bought, else
    /// it is the close result.
    /// </summary>
    public class SubscribeDialog : Dialog
    {
        public enum Type
        {
            Default,
            Compact,
            Popup,
        }

        [SerializeField]
        private InAppButton _weekButton, _monthButton, _yearButton;

        [SerializeField]
        private Button _termsButton, _privacyButton, _subscriptionInfoButton, _closeButton;

        [SerializeField]
        private Localized _title, _description, _termsLabel, _privacyLabel, _subscriptionInfoLabel;

        public static void Show(Type type, Action<Dialog, string> callback = null)
        {
            var subscriberType = type == Type.Default ? Analytics.SubscriberType.Standart : Analytics.SubscriberType.PR;
            var dialog = Show<SubscribeDialog>((sender, result) =>
            {
                // Analytics is logged for every ending, even when no callback was given.
                Analytics.VipScreenIsUsed(result, subscriberType);
                if (callback != null)
                {
                    callback(sender, result);
                }
            });

            // The title key uses the enum's name. Example: Type.Compact gives Subscribe.Compact.
            dialog._title.LocalizationKey = "Subscribe." + type;
            dialog._description.LocalizationKey = "Subscribe.Description";
            dialog._termsLabel.LocalizationKey = "Subscribe.Terms";
            dialog._privacyLabel.LocalizationKey = "Subscribe.Privacy";
            dialog._subscriptionInfoLabel.LocalizationKey = "Subscribe.Info";

            // The three offers differ only in button, product and result string; pressing one
            // closes the dialog with its string.
            dialog.Offer(dialog._weekButton, InAppProducts.WeeklyTrialSubscription, "WEEK_SUBSCRIPTION");
            dialog.Offer(dialog._monthButton, InAppProducts.MonthlySubscription, "MONTH_SUBSCRIPTION");
            dialog.Offer(dialog._yearButton, InAppProducts.YearlySubscription, "YEAR_SUBSCRIPTION");

            Link(dialog._termsButton, Const.TermsOfUseUrl);
            Link(dialog._privacyButton, Const.PrivacyPolicyUrl);
            Link(dialog._subscriptionInfoButton, Const.AutoRenewableSubscriptionPageUrl);

            dialog._closeButton.OnPressed += (sender, args) => dialog.Close(CloseResult);
        }

        private void Offer(InAppButton button, InAppProduct product, string result)
        {
            button.Init(product);
            button.OnPressed += (sender, args) => Close(result);
        }

        private static void Link(Button button, string url)
        {
            button.OnPressed += (sender, args) => Application.OpenURL(url);
        }
    }
}
