/*
 * Shows a follow prompt for the given link. Follow opens the link with Application.OpenURL and
 * closes with POSITIVE; the close button returns CloseResult.
 */
using System;
using Hive;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// Asks to follow a link; following it opens the link.
    /// </summary>
    public class SocialDialog : Dialog
    {
        [SerializeField]
        private Button _followButton, _closeButton;

        [SerializeField]
        private Localized _title, _message, _followLabel;

        public static void Show(string link, Action<Dialog, string> callback)
        {
            var dialog = Show<SocialDialog>(callback);

            dialog._title.LocalizationKey = "Social.Title";
            dialog._message.LocalizationKey = "Social.Text";
            dialog._followLabel.LocalizationKey = "Social.Follow";

            dialog._followButton.OnPressed += (sender, args) =>
            {
                // The link is opened before Close, so the dialog's callback comes after OpenURL
                // has been called.
                Application.OpenURL(link);
                dialog.Close("POSITIVE");
            };
            dialog._closeButton.OnPressed += (sender, args) => dialog.Close(CloseResult);
        }
    }
}
