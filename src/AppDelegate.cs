/*
 * Starts the app and reacts to app lifecycle events. OnLaunch sets the frame rate and multitouch
 * and subscribes to subscription changes. It then builds and runs a host with in-app purchases,
 * Facebook, Fabric and LLSdk, and applies the stored audio, shadow and UI sound settings before it
 * loads the Splash scene. Subscription changes either turn off ads for premium players or, once
 * per run, show a subscribe dialog after a delay. Pausing schedules a daily local notification,
 * and resuming cancels all of them. BackMeshes, a tween target in this file, drifts a set of
 * meshes around their rest positions and can send them flying outward.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Hive;
using Hive.Async.Scenarios;
using Hive.Async.Scenarios.Impl;
using Hive.Fabric;
using Hive.Foundation;
using Hive.InAppPurchases;
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using Hive.Twitter;
using PolyArtbook;
using PolyArtbook.Serialization;
using SmartLocalization;
using UnityEngine;
using SystemLanguage = UnityEngine.SystemLanguage;

public class AppDelegate : AppDelegateBase
{
    /// <summary>
    /// This is cleared the first time a non-premium subscription change arrives, so the startup
    /// promo dialog is scheduled at most once per run.
    /// </summary>
    private bool _showSubscriptionsStartupPromo = true;

    protected override void OnLaunch()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = true;

        // The handler is attached before BuildAndRun, so changes raised while the host starts up
        // are still received.
        InAppPurchases.SubscriptionsChanged += OnSubscriptionsChanged;

        AddHost
            (
                HiveFoundation.CreateHost()
                    .AddInAppPurchase(InAppProducts.All)
                    .AddFacebook()
                    .AddFabric()
                    .AddLLSdk(ConfigureLLSdk)
            )
            .BuildAndRun();

        SoundManager.Instance.PlaylistPlayingOrder = SoundManager.PlayingOrder.Shuffle;
        SoundManager.Instance.MuteMusic = !StorageFileSingleton<Player>.Instance.BgmEnabled;
        SoundManager.Instance.MuteSfx = !StorageFileSingleton<Player>.Instance.SfxEnabled;
        SoundManager.Instance.SfxVolume = 0.8f;
        SoundManager.Instance.PlayMusic("Audio/BGM/millions_of_pixels");

        Game.DefaultButtonSfxs = new System.Collections.Generic.List<AudioClip>()
        {
            SoundManager.Instance.GetClip("Audio/SFX/ui_button"),
        };
        Game.DefaultDialogOpenSfxs = new System.Collections.Generic.List<AudioClip>()
        {
            SoundManager.Instance.GetClip("Audio/SFX/ui_window_out")
        };

        // Eco mode turns global polygon shadows off.
        Polygon.SetGlobalShadow(!StorageFileSingleton<Player>.Instance.EcoMode);

        SceneManager.Instance.LoadScene(new SelfAnimatibleInTransition("Splash"));
    }

    private void OnSubscriptionsChanged(InAppProduct[] products)
    {
        if (StorageFileSingleton<Player>.Instance.PremiumAccount)
        {
            AdsHelper.DisableAds();
        }
        else if (_showSubscriptionsStartupPromo)
        {
            _showSubscriptionsStartupPromo = false;

            new AsyncScenario(
                new TimeWaiterScenarioItem(AppProfile.Instance.LLSdk.AdvertisingManagerSettings.AutoshowCrossPromoOnStartDelay + 0.5f),
                new ActionScenarioItem(() =>
                    {
                        // The first session (count 0 or 1) gets the Compact dialog, and later
                        // sessions get the Popup.
                        if (StorageFileSingleton<Player>.Instance.VeltanoAnalyticsData.AppSessionsCount <= 1)
                        {
                            SubscribeDialog.Show(SubscribeDialog.Type.Compact);
                        }
                        else
                        {
                            SubscribeDialog.Show(SubscribeDialog.Type.Popup);
                        }
                    }
                )
            ).Play();
        }
    }

    private void Start()
    {
        // A Russian system language selects "ru-RU". Every other language falls back to "en".
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            LanguageManager.Instance.ChangeLanguage("ru-RU");
        }
        else
        {
            LanguageManager.Instance.ChangeLanguage("en");
        }
    }

    protected override void OnResume()
    {
        LocalNotifications.CancelAll();
    }
    protected override void OnPause()
    {
        PolyArtbook.Serialization.BundleUnlockData lastUnlockedBundle = StorageFileSingleton<Player>.Instance.LastUnlockedDailyBundle;
        // The stored Date is in ticks. A value of 0 gives the minimum DateTime, which the branch
        // below treats as "never unlocked".
        System.DateTime lastUnlockedBundleDate = new System.DateTime(lastUnlockedBundle.Date);

        if (MeshLibrary.Instance.GetNumberOfLockedDailyBundles() > 0)
        {
            System.DateTime nextUnlockDate;
            // When a bundle is already due, the reminder fires 30 minutes after the pause.
            if (Gallery.NeedUnlockBundleNow(lastUnlockedBundleDate))
            {
                nextUnlockDate = System.DateTime.Now;
                nextUnlockDate = nextUnlockDate.AddMinutes(30);
            }
            else
            {
                // Otherwise the reminder targets 19:00 today. It moves to tomorrow if no bundle
                // was ever unlocked or the hour is 7 or later. Pausing at 05:00 after an unlock
                // gives 19:00 today, and pausing at 10:00 gives 19:00 tomorrow.
                nextUnlockDate = System.DateTime.Now.Date;
                nextUnlockDate = nextUnlockDate.AddHours(19);
                if (lastUnlockedBundle.Date == 0 || System.DateTime.Now.Hour >= 7)
                {
                    nextUnlockDate = nextUnlockDate.AddDays(1);
                }
            }

            // Both branches use the same "Notify.Hello" id and differ only in text and time.
            LocalNotifications.Schedule("Notify.Hello", string.Format("{0} 🤗", LanguageManager.Instance.GetTextValue("LocalNotifications.Daily")), nextUnlockDate);
        }
        else
        {
            // With no locked daily bundles left, a generic reminder is set for 19:00 tomorrow.
            var everyDayNotification = System.DateTime.Now.Date.AddHours(19).AddDays(1);
            LocalNotifications.Schedule("Notify.Hello", LanguageManager.Instance.GetTextValue("LocalNotifications.EveryDay"), everyDayNotification);
        }
    }

    private void ConfigureLLSdk(LLSdkExtension settings)
    {
        settings.AnalyticsData = StorageFileSingleton<Player>.Instance.VeltanoAnalyticsData;

        var advSettings = settings.AdvertisingManagerSettings;

        // Cross-promo autoshow is enabled only when at least one session was already counted.
        advSettings.AutoshowCrossPromoOnStart = settings.AnalyticsData.AppSessionsCount > 0;

        // Premium players get cross-promo, interstitials and banners turned off before the SDK
        // starts.
        if (StorageFileSingleton<Player>.Instance.PremiumAccount)
        {
            advSettings.EnableCrossPromo = false;
            advSettings.EnableInterstitial = false;
            advSettings.EnableBanner = false;
        }
    }
}

/// <summary>
/// Moves child meshes along eased paths. The first move brings them in from an outward start, after
/// that they wander randomly around their rest positions, and FlyAway sends them outward and stops.
/// </summary>
public class BackMeshes : Tween.TweenTarget
{
    /// <summary>
    /// This is the half-range, in local units, of the random x and y offset chosen for each new
    /// drift target.
    /// </summary>
    public int MoveSize = 10;
    public float MoveTime = 4;

    /// <summary>
    /// Must be assigned before Awake, which reads Count and indexes this list without a null check.
    /// </summary>
    public List<MeshTweenTarget> _meshes;
    private float _progress;

    //movement coords
    private Vector3[] _source;
    private Vector3[] _target;
    private Vector3[] _started;

    private bool _last;
    private float _moveTime;

    public override Color Color
    {
        // With no meshes the getter reports white; otherwise it reports the first mesh's colour.
        get { return _meshes == null || _meshes.Count == 0 ? Color.white : _meshes[0].Color; }
        set
        {
            // Only the alpha of the incoming colour is applied, so each mesh keeps its own RGB.
            for (var i = 0; i < _meshes.Count; ++i)
            {
                _meshes[i].Color = Help.SetOpacity(_meshes[i].Color, value.a);
            }
        }
    }

    private void Awake()
    {
        _progress = 0;
        // The configured duration is saved, and the first intro move uses 1.5 s instead. Update
        // restores the saved value when that first move ends.
        _moveTime = MoveTime;
        MoveTime = 1.5f;

        _source = new Vector3[_meshes.Count];
        Help.Fill(_source, i => _meshes[i].transform.localPosition);

        _started = new Vector3[_meshes.Count];
        // Meshes start outward at 1.5 + 0.05 × index times their rest position. Mesh 2 starts at
        // 1.6×, so each mesh glides inward to rest.
        Help.Fill(_started, i => _meshes[i].transform.localPosition * (1.5f + i * 0.05f));

        _target = new Vector3[_meshes.Count];
        // The first target is the rest position itself.
        Array.Copy(_source, _target, _source.Length);
    }

    private void Update()
    {
        // When a move finishes, the meshes freeze if FlyAway was called. Otherwise a new move
        // starts from the last target toward a fresh random offset of the rest position.
        if (_progress > MoveTime)
        {
            if (_last)
            {
                return;
            }

            _progress = 0;
            MoveTime = _moveTime;

            Help.Fill(_started, i => _target[i]);
            Help.Fill(_target, i => Help.Translate(_source[i], Help.Random.Next(-MoveSize, MoveSize), Help.Random.Next(-MoveSize, MoveSize)));
        }
        else
        {
            for (var i = 0; i < _meshes.Count; ++i)
            {
                // The lerp fraction is progress / MoveTime passed through a cubic ease-in-out, so
                // each move starts and ends slowly.
                _meshes[i].transform.localPosition = Vector3.Lerp(_started[i], _target[i], Ease.Cubic.EaseInOut(_progress / MoveTime, 0, 1, 1));
            }
        }

        _progress += Time.deltaTime;
    }

    /// <summary>
    /// Sets _last so that after this 2.5 s move, Update returns early and the meshes stay at their
    /// far targets.
    /// </summary>
    public void FlyAway()
    {
        _last = true;
        _progress = 0;
        MoveTime = 2.5f;

        Help.Fill(_started, i => _meshes[i].transform.localPosition);
        // Targets are the rest positions scaled by 5 + 0.3 × index. Mesh 0 ends at 5× its rest
        // position and mesh 2 at 5.6×.
        Help.Fill(_target, i => _source[i] * (5f + i * 0.3f));
    }
}
