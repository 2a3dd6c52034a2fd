/*
 * Builds and runs the main artwork browser: a banner pager at the top and two horizontally paged
 * scroll views, one listing the gallery and one listing artworks the player has edited. Start
 * checks for a daily bundle unlock, sets up the banners, fills both scroll views from MeshLibrary
 * artworks and the Player save, and then snaps to the page stored in the static CurrentPage. A
 * rebuild is requested through the static UpdateScrollViews flag, and Update picks it up on the
 * next frame, which keeps rebuilding out of event handlers. Update also rotates the frames of a
 * random framed preview button on a timer. AnimateIn and AnimateOut slide the frame and the top
 * and bottom bars in and out during scene transitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hive;
using Hive.InAppPurchases;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using Tween;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = Hive.SceneManager;

namespace PolyArtbook
{
    public class Gallery : SceneScreen, ISelfAnimatible
    {
        /// <summary>
        /// Duration in seconds of the slide between the Gallery and My Works pages when a tab
        /// button is pressed.
        /// </summary>
        [Header("Settings")] [SerializeField] private float _pageSwitchTime = 0.25f;

        [Header("Banners")] [SerializeField] private PageSelector _bannerPageSelector;
        [SerializeField] private GridLayoutGroup _bannerLayoutGroup;
        [SerializeField] private RectTransform _bannerRectTransform;
        [SerializeField] private Banner[] _banners;

        [Header("Gallery")] [SerializeField] private ScrollView _galleryScrollView;

        [Header("MyWorks")] [SerializeField] private ScrollView _myWorksScrollView;
        [SerializeField] private GridLayoutGroup _myWorksLayoutGroup;

        [Header("Buttons")] [SerializeField] private SelectScaleButton _toGallery;
        [SerializeField] private SelectScaleButton _toMyWorks;
        [SerializeField] private ScaleButton _menuButton;

        [Header("Other")] [SerializeField] private RectTransform _frame;
        [SerializeField] private RectTransform _top;
        [SerializeField] private RectTransform _bottom;
        [SerializeField] private Flasher Flasher;

        private List<PreviewButton> _buttons = new List<PreviewButton>();
        private List<BundleFrame> _bundleFrames = new List<BundleFrame>();
        private int _cellsPerRow = -1;

        /// <summary>
        /// Grid pitch in canvas units, used for positions; CELL_SIZE is the drawn item size, 10
        /// units smaller on each axis, which leaves a gap between items.
        /// </summary>
        private static int HORIZONTAL_CELL_SIZE = 480;
        private static int VERTICAL_CELL_SIZE = 570;
        public static Vector2 CELL_SIZE = new Vector2(470, 560);

        private Vector3 _galleryDefaultPosition;
        private Vector3 _myWorksDefaultPosition;

        private List<ArtworkData> _galleryArtworks = new List<ArtworkData>();
        private List<ArtworkData> _myWorksArtworks = new List<ArtworkData>();

        /// <summary>
        /// Buttons that have frames to rotate, rebuilt lazily by Update; null means the list must
        /// be rebuilt.
        /// </summary>
        private List<PreviewButton> _buttonsToRotate;
        private GameObject _noWorksMessage;
        private bool _rotate;
        private float _period;
        private static float ROTATION_PERIOD = 2f;
        public static bool UpdateScrollViews { get; set; }

        public enum GalleryPage
        {
            Gallery, MyWorks
        }

        /// <summary>
        /// Static, so the page the player last opened survives this screen being destroyed and
        /// created again.
        /// </summary>
        private static GalleryPage CurrentPage { get; set; }

        /// <summary>
        /// Column count, computed from the page selector width on first read and cached after that;
        /// -1 in _cellsPerRow marks it as not yet computed. With a width of 1080 it is 1080 / 480 =
        /// 2.
        /// </summary>
        private int cellsPerRow
        {
            get
            {
                if (_cellsPerRow < 0)
                {
                    _cellsPerRow = (int) (_bannerPageSelector.width / HORIZONTAL_CELL_SIZE);
                }

                return _cellsPerRow;
            }
        }

        /// <summary>
        /// True once the local time is 19:00 or later, and either the previous unlock came before
        /// 07:00 or it was on an earlier day. For example, after an unlock at 20:00 on one day this
        /// stays false for the rest of that day and turns true at 19:00 the next day.
        /// </summary>
        public static bool NeedUnlockBundleNow(DateTime lastDate)
        {
            return DateTime.Now.Hour >= 19 &&
                   (lastDate.Hour < 7 ||
                    DateTime.Now.Date > lastDate.Date);
        }

        private void TryUnlockNewDailyBundle()
        {
            // Nothing is unlocked once MeshLibrary reports no locked daily bundles left.
            if (MeshLibrary.Instance.GetNumberOfLockedDailyBundles() == 0)
            {
                return;
            }

            BundleUnlockData lastUnlockedBundle = StorageFileSingleton<Player>.Instance.LastUnlockedDailyBundle;
            var lastDate = new DateTime(lastUnlockedBundle.Date);
            // A Date of 0 means no daily bundle has been recorded yet: the first run only stores
            // Index -1 and the current time, so the next call that passes NeedUnlockBundleNow
            // unlocks DailyBundle0.
            if (lastUnlockedBundle.Date == 0)
            {
                StorageFileSingleton<Player>.Instance.LastUnlockedDailyBundle =
                    new BundleUnlockData
                    {
                        Index = -1,
                        Date = DateTime.Now.Ticks
                    };
            }
            else if (NeedUnlockBundleNow(lastDate))
            {
                int newBundleIndex = lastUnlockedBundle.Index + 1;
                // The bundle is stored with a UTC tick time, which InitializeArtworksLists and
                // InitializeGalleryScrollView later compare against UtcNow. If UnlockBundle
                // returns false, nothing is recorded and the same index is tried again on the next
                // call.
                if (StorageFileSingleton<Player>.Instance.UnlockBundle($"DailyBundle{newBundleIndex}",
                    DateTime.UtcNow.Ticks))
                {
                    // Clears the current artwork so the rebuilt gallery opens at its first row,
                    // where the newly unlocked items are placed.
                    StorageFileSingleton<Player>.Instance.CurrentArtwork = string.Empty;

                    // Asks Update to rebuild both scroll views, because this also runs on app
                    // resume after the lists have already been built.
                    UpdateScrollViews = true;

                    StorageFileSingleton<Player>.Instance.LastUnlockedDailyBundle =
                        new BundleUnlockData
                        {
                            Index = newBundleIndex,
                            Date = DateTime.Now.Ticks
                        };
                }
            }
        }

        void Awake()
        {
            InAppPurchases.SubscriptionsChanged += OnSubscriptionsChanged;

            // Resuming the app checks again, so a bundle can unlock without the scene being
            // reloaded.
            HiveFoundation.Instance.Resume += TryUnlockNewDailyBundle;
        }

        protected override void Start()
        {
            base.Start();

            // A stored version that differs from the running product version clears the current
            // artwork, and the scroll position then falls back to the first row.
            if (StorageFileSingleton<Player>.Instance.Version != AppProfile.Instance.ProductVersion)
            {
                //if app version updated reset current artwork
                StorageFileSingleton<Player>.Instance.CurrentArtwork = string.Empty;
                StorageFileSingleton<Player>.Instance.Version = AppProfile.Instance.ProductVersion;
            }

            // The top bar is hidden before the scroll views are built because SetScrollViewMetrics
            // checks whether it is active when it sizes their top inset.
            _top.gameObject.SetActive(false);

            PolyArtbook.AdsHelper.HideBanner();

            // The unlock runs before the lists are built so that a bundle unlocked now appears in
            // them; the flag it may set is then cleared, since the build that follows already
            // includes it.
            TryUnlockNewDailyBundle();

            UpdateScrollViews = false;

            // The banner page selector is set up before the scroll views are filled, because their
            // layout reads cellsPerRow from the selector's width.
            InitializeBannerScrollView();
            InitializeScrolls();
            InitializePages();

            if (iPhone.IsIPhoneX)
            {
                _toGallery.transform.Translate(0, 25, 0);
                _toMyWorks.transform.Translate(0, 25, 0);
            }

            _toGallery.OnPressed += (sender, args) => { MovePages(GalleryPage.Gallery, _pageSwitchTime); };
            _toMyWorks.OnPressed += (sender, args) => { MovePages(GalleryPage.MyWorks, _pageSwitchTime); };

            _menuButton.OnPressed += (sender, args) => { OpenSettings(); };

            // Restores the page that was open when this screen was last shown.
            MovePages(CurrentPage, _pageSwitchTime);

            Background.Instance.SetShadowScaleFactor(1f);
        }
        
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the children stay in place
        /// while this loop walks them by index.
        /// </summary>
        private void ClearScrollView(ScrollView scrollView)
        {
            var content = scrollView.content;
            var childCount = content.childCount;
            for (var i = 0; i < childCount; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Rebuilds both scroll views from scratch. The rotation list is reset so that Update
        /// collects it again from the new buttons.
        /// </summary>
        public void InitializeScrolls()
        {
            _buttons.Clear();
            _bundleFrames.Clear();
            _buttonsToRotate = null;

            ClearScrollView(_galleryScrollView);
            ClearScrollView(_myWorksScrollView);

            InitializeArtworksLists();
            InitializeGalleryScrollView(_galleryScrollView, _galleryArtworks);
            InitializeScrollView(_myWorksScrollView, _myWorksArtworks);
            // My Works items are placed by the grid layout group, while gallery items are
            // positioned by hand in InitializeGalleryScrollView.
            _myWorksLayoutGroup.cellSize = CELL_SIZE;
        }

        void OnDestroy()
        {
            // Unsubscribing is skipped while the game is shutting down.
            if (Game.IsShuttingDown) return;

            InAppPurchases.SubscriptionsChanged -= OnSubscriptionsChanged;

            HiveFoundation.Instance.Resume -= TryUnlockNewDailyBundle;
        }

        void OnSubscriptionsChanged(InAppProduct[] products)
        {
            UpdateButtons();
        }

        void ShowButtonsInCollection(List<PreviewButton> buttons, bool show)
        {
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(show);
            }
        }


        /// <summary>
        /// Places My Works one background width to the right of the gallery, at the same height.
        /// MovePages shifts both views by the same amount, so only one page is on screen at a time.
        /// </summary>
        private void InitializePages()
        {
            _galleryDefaultPosition = _galleryScrollView.transform.localPosition;
            _myWorksDefaultPosition = _galleryDefaultPosition;
            _myWorksDefaultPosition.x = Background.Instance.Width;

            _myWorksScrollView.transform.localPosition = _myWorksDefaultPosition;
        }

        /// <summary>
        /// Uses the screen's height-to-width ratio. At 1920x1080 the ratio is 1.78, which is at
        /// least 1.755, so the width is 1080. At 2048x1536 the ratio is 1.33, which gives 1920 /
        /// 1.33 = 1440.
        /// </summary>
        private float bannerWidth
        {
            get
            {
                float cropFactor = 1.755f;
                float fullHDFactor =  (float)Screen.height / Screen.width;

                return fullHDFactor >= cropFactor ? 1080f : 1920f / fullHDFactor;
            }
        }
        
        private void InitializeBannerScrollView()
        {
            Vector2 bannerCellSize = new Vector2(bannerWidth, 400f);
            
            _bannerLayoutGroup.cellSize = bannerCellSize;
            _bannerRectTransform.sizeDelta = bannerCellSize;

            // Premium accounts get 2 banner pages instead of 3, and the first banner is hidden in
            // UpdateBannerScrollView.
            _bannerPageSelector.Init(bannerWidth, 
                Hive.IO.StorageFiles.StorageFileSingleton<Player>.Instance.PremiumAccount ? 2 : 3);
            
            UpdateBannerScrollView();
        }

        private void UpdateBannerScrollView()
        {
            _bannerPageSelector.UpdatePage(bannerWidth, 
                Hive.IO.StorageFiles.StorageFileSingleton<Player>.Instance.PremiumAccount ? 2 : 3);
            
            if (Hive.IO.StorageFiles.StorageFileSingleton<Player>.Instance.PremiumAccount)
            {
                _banners[0].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the gallery and My Works lists. A whole-bundle entry is shown only while its
        /// bundle is still locked (unlock time 0). Parts of a bundle are shown only after their
        /// bundle has been unlocked at a time already in the past. Everything else is shown as is.
        /// </summary>
        private void InitializeArtworksLists()
        {
            ArtworkData[] artworks = MeshLibrary.Instance.Artworks;
            _galleryArtworks.Clear();
            _myWorksArtworks.Clear();

            var dailyBundles = new List<ArtworkData>();
            int normalBundlesCount = 0;
            var bundleName = string.Empty;
            foreach (var data in artworks)
            {
                MeshStateData meshStateData = Serializable<MeshStateData>.Load(data.Name);

                if (data.AssetBundleData.IsBundle)
                {
                    if (StorageFileSingleton<Player>.Instance.GetBundleUnlockTime(data.AssetBundleData.Name) == 0)
                        _galleryArtworks.Add(data);
                }
                else if (data.AssetBundleData.IsPartOfBundle)
                {
                    // The counter restarts whenever a part belongs to a different bundle than the
                    // part before it, so the offsets below count within each run of consecutive
                    // parts of one bundle.
                    if (bundleName != data.AssetBundleData.Name)
                    {
                        bundleName = data.AssetBundleData.Name;
                        normalBundlesCount = 0;
                    }

                    var bundleTime = StorageFileSingleton<Player>.Instance
                        .GetBundleUnlockTime(data.AssetBundleData.Name);
                    if (bundleTime > 0)
                    {
                        if (bundleTime < DateTime.UtcNow.Ticks)
                        {
                            // Gives each part a distinct sort key within its bundle. With a bundle
                            // unlocked at tick T and parts A, B and C, the keys are T, T-1 and
                            // T-2.
                            data.AssetBundleData.UnlockDate = bundleTime + normalBundlesCount;
                            dailyBundles.Add(data);
                            normalBundlesCount--;
                        }
                    }
                }
                else
                {
                    _galleryArtworks.Add(data);
                }

                // My Works lists every artwork with a saved, edited state, except whole-bundle
                // entries.
                if (meshStateData != null && meshStateData.Edited && !data.AssetBundleData.IsBundle)
                {
                    _myWorksArtworks.Add(data);
                }
            }

            // Sorts in descending order, so the most recently unlocked bundles come first, with
            // each bundle's parts in library order. The unlocked parts are then placed ahead of
            // all other gallery items.
            dailyBundles.Sort((first, second) =>
                -first.AssetBundleData.UnlockDate.CompareTo(second.AssetBundleData.UnlockDate));
            _galleryArtworks.InsertRange(0, dailyBundles);
        }

        private void InitializeGalleryScrollView(ScrollView scrollView, List<ArtworkData> artworks)
        {
            // Rows are counted from the matrix, because big items take more than one cell.
            GridMatrix matrix = new GridMatrix(cellsPerRow, 2000);
            for (int i = 0; i < artworks.Count; i++)
            {
                matrix.AddElement(i, artworks[i].Big);
            }

            int numberOfRows = matrix.GetNumberOfRows();
            // Converts the zero-based row of the current artwork to the one-based row that
            // SetScrollViewMetrics expects for scrolling.
            int currentRow = matrix.GetElementPosition(GetCurrentArtworkIndexFrom(artworks)).y + 1;
            SetScrollViewMetrics(scrollView, numberOfRows, currentRow);

            for (int i = 0; i < artworks.Count; i++)
            {
                ArtworkData data = artworks[i];
                RectTransform itemRectTransform = null;

                if (data.AssetBundleData.IsBundle)
                {
                    // Whole-bundle entries become bundle frames rather than preview buttons, and
                    // they are kept in _bundleFrames for UpdateButtons.
                    var frame = BundleFrame.Create(scrollView.content, Flasher.Flash);
                    frame.ArtworkData = data;
                    frame.transform.localPosition = Vector3.back;
                    frame.name = $"{frame.ArtworkData.Name} (Bundle)";
                    _bundleFrames.Add(frame);

                    itemRectTransform = frame.transform as RectTransform;
                }
                else
                {
                    PreviewButton button = PreviewButton.Create(scrollView.content);
                    // Big items are drawn at twice the cell size.
                    button.SetArtworkData(data, true, CELL_SIZE * (data.Big? 2 : 1));
                    button.transform.localPosition = Vector3.back;
                    _buttons.Add(button);

                    if (data.AssetBundleData.IsPartOfBundle)
                    {
                        var bundleTime =
                            StorageFileSingleton<Player>.Instance.GetBundleUnlockTime(data.AssetBundleData.Name);
                        // Only parts of a bundle unlocked less than two seconds ago get the pop-in
                        // animation and the new label.
                        if ((DateTime.UtcNow - new DateTime(bundleTime)).TotalSeconds < 2)
                        {
                            // The sort-key offset staggers the parts. With keys T, T-1 and T-2,
                            // the delays are 0.35, 0.70 and 1.05 seconds.
                            float delay = 0.35f + (bundleTime - data.AssetBundleData.UnlockDate) * 0.35f;
                            button.transform.localScale = Vector3.zero;
                            button.transform.RunTween(new Sequence(new Delay(delay),
                                    new EaseSinOut(new ScaleTo(1f, 0.2f))
                                    , new InvokeAction(() =>
                                    {
                                        SoundManager.Instance.PlaySfx("Audio/SFX/pixel_art_menu_click_01", false);
                                        HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
                                    }, false)));

                            button.NewLabel = true;
                        }
                    }

                    itemRectTransform = button.transform as RectTransform;
                }

                Vector2Int position = matrix.GetElementPosition(i);
                float width = Background.Instance.Width;
                // The x term works out to column * cellWidth minus (width - cellWidth) / 2, which
                // puts column centres around the middle. With width 1080 and 2 columns, the
                // columns sit at -270 and 270, and rows 0 and 1 sit at y -285 and -855.
                float cellWidth = width / cellsPerRow;
                // A big item's centre is moved half a column right and about half a row down.
                var offset = data.Big ? new Vector2(cellWidth / 2, -(VERTICAL_CELL_SIZE / 2 + 5)) : Vector2.zero;
                itemRectTransform.anchoredPosition =
                    new Vector2(position.x * cellWidth - (width * cellsPerRow - width) / (2 * cellsPerRow),
                        -position.y * VERTICAL_CELL_SIZE - VERTICAL_CELL_SIZE / 2) + offset;
            }
        }

        private void InitializeScrollView(ScrollView scrollView, List<ArtworkData> artworks)
        {
            SetScrollViewMetrics(scrollView, artworks);

            foreach (ArtworkData data in artworks)
            {
                PreviewButton button = PreviewButton.Create(scrollView.content);
                button.SetArtworkData(data, false, CELL_SIZE);
                button.transform.localPosition = Vector3.back;
                _buttons.Add(button);
            }

            // Adds placeholders when there are fewer works than one row holds. For example, 1 work
            // with 2 cells per row gets 1 placeholder.
            for (int i = 0; i < cellsPerRow - artworks.Count; i++)
            {
                PreviewButton.CreatePlaceholder(scrollView.content);
            }

            // The previous empty-list message is destroyed first, so a rebuild never leaves two of
            // them. A new one is parented to the My Works view.
            Help.SafeDestroy(_noWorksMessage);
            if (artworks.Count == 0)
            {
                _noWorksMessage = (GameObject) Instantiate(Resources.Load(Prefabs.NoWorksMessage), _myWorksScrollView.transform);
            }
        }

        private void SetScrollViewMetrics(ScrollView scrollView, int numberOfRows, int currentRow)
        {
            float topHeight = _top.sizeDelta.y;
            // While the top bar is hidden, the inset is 60 on iPhone X and 0 elsewhere, and it is
            // written into the scroll view's top offset.
            if (!_top.gameObject.activeSelf)
            {
                topHeight = iPhone.IsIPhoneX ? 60 : 0;

                RectTransform rect = scrollView.transform as RectTransform;
                var offsetMax = rect.offsetMax;
                offsetMax.y = -topHeight;
                rect.offsetMax = offsetMax;
            }

            // The content is at least one screen tall, measured as the larger of 1920 and the
            // background height, minus both bars.
            float heightScreen = Mathf.Max(1920f, Background.Instance.Height) - topHeight - _bottom.sizeDelta.y;
            var rowSize = Vector2.up * VERTICAL_CELL_SIZE;
            Vector2 contentSize = rowSize * numberOfRows;
            Vector2 currentItem = rowSize * currentRow;
            contentSize = new Vector2(Mathf.Max(contentSize.x, 0), Mathf.Max(contentSize.y, 0));
            contentSize.y = Mathf.Max(heightScreen, contentSize.y);
            scrollView.content.sizeDelta = contentSize;
            // Scrolls so that the given row is in view. With 10 rows and current row 3, the
            // content is 5700 tall and its y is -2850 + 1710 = -1140.
            scrollView.content.localPosition = contentSize / 2 * -1 + currentItem;
        }

        private int GetCurrentArtworkIndexFrom(List<ArtworkData> artworks)
        {
            // When no artwork matches CurrentArtwork, IndexOf gives -1, which is clamped to 0, so
            // the view starts at the first row.
            int index = artworks.IndexOf(artworks.Find(
                (data) => data.Name == StorageFileSingleton<Player>.Instance.CurrentArtwork));

            return Mathf.Max(index, 0);
        }

        private void SetScrollViewMetrics(ScrollView scrollView, List<ArtworkData> artworks)
        {
            int currentRow = Math.Max(GetCurrentArtworkIndexFrom(artworks), 0) / cellsPerRow + 1;

            // Rounds up, so 5 works at 2 per row take 3 rows, and index 3 falls in row 3 / 2 + 1 =
            // 2.
            int numberOfRows = artworks.Count / cellsPerRow + (artworks.Count % cellsPerRow > 0 ? 1 : 0);
            SetScrollViewMetrics(scrollView, numberOfRows, currentRow);
        }

        private void MovePages(GalleryPage to, float time)
        {
            Vector3 targetShift = new Vector3();

            CurrentPage = to;

            switch (to)
            {
                case GalleryPage.Gallery:
                    targetShift = Vector3.zero;
                    break;
                case GalleryPage.MyWorks:
                    // Moving left by one width brings My Works, placed at x = width, to 0, and the
                    // gallery off to the left.
                    targetShift = Vector3.left * Background.Instance.Width;
                    break;
            }

            // Running tweens are stopped first, so a second press while the pages are moving
            // starts again from the current positions.
            _galleryScrollView.transform.StopAllTweens();
            _galleryScrollView.transform.RunTween(
                new PositionTo(_galleryDefaultPosition + targetShift, time, Space.Self));

            _myWorksScrollView.transform.StopAllTweens();
            _myWorksScrollView.transform.RunTween(
                new PositionTo(_myWorksDefaultPosition + targetShift, time, Space.Self));

            _toGallery.Selected = CurrentPage == GalleryPage.Gallery;
            _toMyWorks.Selected = CurrentPage == GalleryPage.MyWorks;
        }

        private void OpenSettings()
        {
            // Hides this scene and then shows Settings, whose callback shows this scene again with
            // the in-transition, which runs AnimateIn.
            SceneManager.Instance.HideScene(this, new SelfAnimatibleOutTransition(gameObject.scene,
                gallery => { Settings.Show((scene) => { SceneManager.Instance.ShowScene(this, new SelfAnimatibleInTransition(gameObject.scene.name)); }); }));
        }

        public void UpdateButtons()
        {
            // Refreshing is skipped while a rebuild is pending, because those buttons are about to
            // be destroyed. Destroyed entries are skipped by the Unity null check.
            if (UpdateScrollViews == false)
            {
                foreach (PreviewButton button in _buttons)
                {
                    if (button)
                        button.UpdateData();
                }

                foreach (var frame in _bundleFrames)
                {
                    if (frame)
                        frame.UpdateData();
                }
            }
        }

        private void Update()
        {
            // The interval is at least ROTATION_PERIOD: with one framed button it is round(5 / 1)
            // = 5 seconds, and with 4 buttons round(1.25) = 1 is raised to 2.
            var period = Mathf.Max(ROTATION_PERIOD,
                _buttonsToRotate != null && _buttonsToRotate.Count > 0
                    ? Mathf.Round(5f / _buttonsToRotate.Count)
                    : ROTATION_PERIOD);
            if (_period >= period)
            {
                _rotate = true;
                _period = 0;
            }
            else
            {
                _period += Time.deltaTime;
            }

            if (_rotate)
            {
                // On the first tick after a rebuild, the tick only collects the framed buttons;
                // rotation begins on the next tick.
                if (_buttonsToRotate == null)
                {
                    _buttonsToRotate = new List<PreviewButton>();
                    foreach (PreviewButton button in _buttons)
                    {
                        if (button.HasFrame)
                        {
                            _buttonsToRotate.Add(button);
                        }
                    }
                }
                else if (_buttonsToRotate.Count > 0)
                {
                    int index = Help.Random.Next(0, _buttonsToRotate.Count);
                    _buttonsToRotate[index].RotateFrames();
                }

                _rotate = false;
            }

            // The rebuild requested by TryUnlockNewDailyBundle or other callers runs here, once,
            // and the flag is then cleared.
            if (UpdateScrollViews)
            {
                InitializeScrolls();
                UpdateScrollViews = false;
            }
        }

        public void AnimateIn(Action onCompleted)
        {
            // The frame starts one background width to the left and slides to 0 over 0.5 seconds.
            _frame.anchoredPosition = Vector2.left * Background.Instance.Width;

            _galleryScrollView.gameObject.SetActive(true);
            // My Works stays hidden during the slide unless it is the current page, and it is
            // enabled again when the slide finishes.
            _myWorksScrollView.gameObject.SetActive(CurrentPage == GalleryPage.MyWorks);

            // Called with a time of 0 so that the pages start out at the current page's positions.
            MovePages(CurrentPage, 0);

            _frame.transform.RunTween(new Sequence(
                new EaseExponentialOut(new PositionTo(Vector3.zero, 0.5f, Space.Self)),
                new InvokeAction(() =>
                {
                    _myWorksScrollView.gameObject.SetActive(true);
                    onCompleted.Invoke();
                }, false)));

            UpdateBannerScrollView();
            // The coroutine runs on Background's instance.
            Background.Instance.StartCoroutine(MoveBanners());
        }

        IEnumerator MoveBanners()
        {
            // Waits one frame before moving the bars.
            yield return null;

            // The top bar moves down by 400 and the bottom bar up by 240; AnimateOut moves them
            // back by the same amounts, so the two must stay paired.
            _top.RunTween(new EaseExponentialOut(new PositionBy(Vector3.down * 400, 0.5f, Space.Self)));
            _bottom.RunTween(new EaseExponentialOut(new PositionBy(Vector3.up * 240, 0.5f, Space.Self)));
        }

        public void AnimateOut(Action onCompleted)
        {
            // The gallery view is disabled before sliding out unless it is the page on screen.
            _galleryScrollView.gameObject.SetActive(CurrentPage == GalleryPage.Gallery);

            _frame.transform.RunTween(new Sequence(
                new EaseExponentialIn(new PositionTo(Vector2.right * Background.Instance.Width, 1, Space.Self)),
                new InvokeAction(onCompleted, false)));

            _top.RunTween(new EaseExponentialIn(new PositionBy(Vector3.up * 400, 0.5f, Space.Self)));
            _bottom.RunTween(new EaseExponentialIn(new PositionBy(Vector3.down * 240, 0.5f, Space.Self)));
        }

        public override void OnBackButtonPressed()
        {
            MessageDialog.Data data = new MessageDialog.Data
            {
                caption = SmartLocalization.LanguageManager.Instance.GetTextValue("Exit.Caption"),
                message = SmartLocalization.LanguageManager.Instance.GetTextValue("Exit.Text"),
                okButtonText = SmartLocalization.LanguageManager.Instance.GetTextValue("Exit.OkButton")
            };

            // The app quits only when the dialog reports "POSITIVE"; any other result leaves the
            // gallery open.
            MessageDialog.Show(data, (dialog, res) =>
            {
                if (res == "POSITIVE")
                {
                    Application.Quit();
                }
            });
        }
    }
}
