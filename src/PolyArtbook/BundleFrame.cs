/*
 * Gallery card for a locked artwork bundle. It shows the bundle's name, description, puzzle
 * preview and colours, and offers at most one unlock route matching the bundle type: subscription,
 * rewarded videos, an invite link or a purchase. Create instantiates it with an unlock callback,
 * and the caller then sets ArtworkData. Start builds the text, puzzle and buttons in that order,
 * finishing with UpdateData. Every route ends in UnlockBundle, which records the unlock on the
 * stored Player and flags the gallery for a refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PolyArtbook.Serialization;
using Hive.IO.StorageFiles;

namespace PolyArtbook
{
    public class BundleFrame : MonoBehaviour
    {
        [SerializeField]
        private Button _subscribeButton;

        [SerializeField]
        private Button _playVideoButton;

        [SerializeField]
        private Button _inviteButton;

        [SerializeField]
        private InAppButton _purchaseButton;

        [SerializeField]
        private GameObject _save50Label;

        [SerializeField]
        private Puzzle _puzzle;

        [SerializeField]
        private Localized _name;

        [SerializeField]
        private Localized _description;

        [SerializeField]
        private VideoLabel _videoLabel;

        [SerializeField]
        private tk2dBaseSprite _background;

        [SerializeField]
        private tk2dBaseSprite _backgroundGlow;

        [SerializeField]
        private Localized _subscribeButtonText;

        /// <summary>
        /// Supplied by Create and run after each unlock; it may stay null.
        /// </summary>
        private Action _unlockAction;

        /// <summary>
        /// Saved per-artwork progress. It is loaded when the video button is set up and created on
        /// the first watched video if nothing was saved.
        /// </summary>
        private MeshStateData _meshStateData;

        /// <summary>
        /// Must be set before Start runs, because every initializer reads it.
        /// </summary>
        public ArtworkData ArtworkData { get; set; }

        private void Start()
        {
            InitializeText();
            InitializePuzzle();
            InitializeButtons();
        }

        private void InitializeText()
        {
            var type = ArtworkData.AssetBundleData.Type;
            _name.LocalizationKey = string.Format("Bundle.{0}.Name", ArtworkData.Name);
            _description.LocalizationKey = string.Format("Bundle.{0}.Description", ArtworkData.Name);

            // The save-50 label shows only for purchasable bundles viewed from a premium account.
            // UpdateData applies the same rule again for IAP bundles.
            _save50Label.gameObject.SetActive(type == AssetBundleType.IAP && StorageFileSingleton<Player>.Instance.PremiumAccount);
        }

        private void InitializePuzzle()
        {
            var bundleData = ArtworkData.AssetBundleData;
            _puzzle.Mesh = ArtworkData.Mesh;
            _puzzle.Postprocess(Vector2.one * 600, null, true);
            _background.color = bundleData.BackgroundColor;
            _backgroundGlow.color = bundleData.BackgroundGlowColor;
        }

        /// <summary>
        /// Disabled buttons are hidden and get no handler or initializer, so only the route for the
        /// current type is wired. The handler is added on every call, so calling this twice for one
        /// button adds it twice.
        /// </summary>
        private void InitializeButton(Button button, Action initialize, EventHandler onPressed, bool enable)
        {
            button.gameObject.SetActive(enable);
            if (enable && onPressed != null)
            {
                button.OnPressed += onPressed;
                if (initialize != null)
                {
                    initialize();
                }
            }
        }

        private void InitializeButtons()
        {
            var type = ArtworkData.AssetBundleData.Type;
            // Premium accounts unlock at once. Other accounts see the subscribe dialog, and only a
            // week, month or year subscription result unlocks the bundle.
            InitializeButton(_subscribeButton, null, (sender, args) =>
            {
                if (StorageFileSingleton<Player>.Instance.PremiumAccount)
                {
                    UnlockBundle();
                }
                else
                {
                    SubscribeDialog.Show(SubscribeDialog.Type.Default, (dialog, result) =>
                    {
                        switch (result)
                        {
                            case "WEEK_SUBSCRIPTION":
                            case "MONTH_SUBSCRIPTION":
                            case "YEAR_SUBSCRIPTION":
                                UnlockBundle();
                                break;
                        }
                    });
                }
            }, type == AssetBundleType.Premium);

            InitializeButton(_playVideoButton, () =>
            {
                // The counter starts from the saved remaining count, or from the full
                // ArtworkData.Locked when nothing is saved.
                _meshStateData = Serializable<MeshStateData>.Load(ArtworkData.Name);
                if (_meshStateData != null)
                {
                    _videoLabel.SetCounter(_meshStateData.Locked, ArtworkData.Locked);
                }
                else
                {
                    _videoLabel.SetCounter(ArtworkData.Locked, ArtworkData.Locked);
                }

            }, (sender, args) =>
            {
                AdsHelper.ShowRewaredVideoOrMessage("Gallery", result =>
                    {
                        if (result)
                        {
                            // Each successful video takes one off the remaining count, updates the
                            // label and saves the progress. The bundle unlocks once the label
                            // reports it is no longer locked.
                            if (_meshStateData == null)
                            {
                                _meshStateData = MeshStateData.Create(ArtworkData);
                            }
                            _meshStateData.Locked -= 1;
                            _videoLabel.SetCounter(_meshStateData.Locked, ArtworkData.Locked);
                            _meshStateData.Save(ArtworkData.Name);
                            if (!_videoLabel.Locked)
                            {
                                UnlockBundle();
                            }

                            Analytics.AdsIsWatch(ArtworkData.Name);
                        }
                    });
            }, type == AssetBundleType.Video);

            InitializeButton(_inviteButton, null, (sender, args) =>
            {
                // Unlocks straight after opening the social link.
                Application.OpenURL(ArtworkData.SocialLink);
                UnlockBundle();
            }, type == AssetBundleType.Invite);

            InitializeButton(_purchaseButton, null, (sender, args) =>
            {
                // The press handler unlocks directly; the product itself is assigned to the button
                // in UpdateData.
                UnlockBundle();
            }, type == AssetBundleType.IAP);

            UpdateData();
        }

        /// <summary>
        /// Can be called again from outside to re-read the account state. For IAP bundles it picks
        /// the discounted product table for premium accounts and the normal table otherwise. If the
        /// bundle name is absent from that table, the button is left uninitialised. For Premium
        /// bundles it swaps the button text key.
        /// </summary>
        public void UpdateData()
        {
            switch (ArtworkData.AssetBundleData.Type)
            {
                case AssetBundleType.IAP:
                    _save50Label.gameObject.SetActive(StorageFileSingleton<Player>.Instance.PremiumAccount);
                    // Fills the Common.Buy format string with an empty argument to produce
                    // NonLoadedString.
                    _purchaseButton.NonLoadedString = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Common.Buy"), "");
                    if (StorageFileSingleton<Player>.Instance.PremiumAccount)
                    {
                        if (InAppProducts.DiscountArtworkBundles.ContainsKey(ArtworkData.AssetBundleData.Name))
                        {
                            _purchaseButton.Init(InAppProducts.DiscountArtworkBundles[ArtworkData.AssetBundleData.Name]);
                        }
                    }
                    else
                    {
                        if (InAppProducts.ArtworkBundles.ContainsKey(ArtworkData.AssetBundleData.Name))
                        {
                            _purchaseButton.Init(InAppProducts.ArtworkBundles[ArtworkData.AssetBundleData.Name]);
                        }
                    }
                    break;

                case AssetBundleType.Premium:
                    if (StorageFileSingleton<Player>.Instance.PremiumAccount)
                    {
                        _subscribeButtonText.LocalizationKey = "Common.GetNow";
                    }
                    else
                    {
                        _subscribeButtonText.LocalizationKey = "Common.Supscribe";
                    }
                    break;
            }
        }

        private void UnlockBundle()
        {
            Analytics.PicturePackUnlocked(ArtworkData);
            // Stores the unlock with the current UTC time in ticks and clears CurrentArtwork
            // before the callback runs.
            StorageFileSingleton<Player>.Instance.UnlockBundle(ArtworkData.AssetBundleData.Name, DateTime.UtcNow.Ticks);
            StorageFileSingleton<Player>.Instance.CurrentArtwork = string.Empty;
            if (_unlockAction != null)
            {
                _unlockAction();
            }

            Gallery.UpdateScrollViews = true;
        }

        public static BundleFrame Create(Transform parent, Action unlockAction)
        {
            // The callback is stored before Start runs, because Start only runs after Create has
            // returned.
            var instance = Instantiate(Resources.Load<BundleFrame>(Prefabs.BundleFrame), parent);
            instance._unlockAction = unlockAction;
            return instance;
        }
    }
}
