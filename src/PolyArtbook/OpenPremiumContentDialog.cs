/*
 * Fills a dialog with a preview of the artwork, fitted to one gallery cell, and wires its three
 * buttons. A fully watched rewarded video closes it with SHOW_VIDEO. A subscription chosen in the
 * subscribe dialog closes it with SHOW_SUBSCRIPTION_DIALOG. The close button returns CloseResult.
 */
using System;
using Hive;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// Opens one premium picture: by a rewarded video or by subscribing.
    /// </summary>
    public class OpenPremiumContentDialog : Dialog
    {
        [SerializeField]
        private Puzzle _preview;

        [SerializeField]
        private Button _videoButton, _subscribeButton, _closeButton;

        [SerializeField]
        private Localized _title, _videoLabel, _subscribeLabel;

        public static void Show(Gameplay.Data data, Action<Dialog, string> callback)
        {
            var dialog = Show<OpenPremiumContentDialog>(callback);

            dialog._preview.Mesh = data.ArtworkData.Mesh;
            dialog._preview.Postprocess(Gallery.CELL_SIZE);

            dialog._title.LocalizationKey = "Premium.Title";
            dialog._videoLabel.LocalizationKey = "Premium.Video";
            dialog._subscribeLabel.LocalizationKey = "Premium.Subscribe";

            dialog._videoButton.OnPressed += (sender, args) => AdsHelper.ShowRewaredVideoOrMessage("PremiumContent", watched =>
            {
                // A video that was not watched leaves this dialog open.
                if (watched)
                {
                    dialog.Close("SHOW_VIDEO");
                }
            });
            dialog._subscribeButton.OnPressed += (sender, args) => SubscribeDialog.Show(SubscribeDialog.Type.Default, (subscribeDialog, result) =>
            {
                // Any SubscribeDialog result other than its close result names a product button,
                // so choosing a subscription also closes this dialog. Closing the subscribe dialog
                // leaves this one open.
                if (result != CloseResult)
                {
                    dialog.Close("SHOW_SUBSCRIPTION_DIALOG");
                }
            });
            dialog._closeButton.OnPressed += (sender, args) => dialog.Close(CloseResult);
        }
    }
}
