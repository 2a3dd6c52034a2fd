/*
 * Runs one puzzle session: it takes a Data value on load, builds the puzzle mesh, restores saved
 * progress and queues every unfilled polygon. The queue feeds a belt of up to ten draggable
 * pieces. A piece dragged within DROP_RADIUS of its slot's incenter fills that slot. The slot is
 * recorded in history, the piece is destroyed and the belt is topped up. A fully painted puzzle
 * opens the result screen, where replay clears progress and exit saves and switches to the
 * gallery. Progress is also saved on every HiveFoundation Pause through one stored delegate.
 */
using System;
using System.Collections.Generic;
using Hive;
using Hive.IO.StorageFiles;
using Newtonsoft.Json;
using PolyArtbook.Serialization;
using UnityEngine;
using UnityEngine.Assertions;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using Tween;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MeshData = PolyArtbook.Serialization.MeshData;
using Random = System.Random;

namespace PolyArtbook {
    [RequireComponent(typeof(NumbersFontManager))]
    public class Gameplay : SceneScreen, ISelfAnimatible {
        /// <summary>
        /// Reference size handed to Puzzle.Postprocess when the mesh is laid out.
        /// </summary>
        public static readonly Vector2 PUZZLE_REF_SIZE = new Vector2(900, 900);
        /// <summary>
        /// Largest world-space distance between a dragged piece and its slot's incenter that still
        /// counts as a drop.
        /// </summary>
        private const float DROP_RADIUS = 20;

        /// <summary>
        /// A value type, so the screen keeps its own copy in _data.
        /// </summary>
        public struct Data {
            public ArtworkData ArtworkData;
            public MeshStateData MeshStateData;
            public bool Tutorial;

            public void Save() {
                // Nothing is saved without artwork or during a tutorial session; otherwise state
                // is stored under the artwork's name.
                if (ArtworkData != null && !Tutorial)
                    MeshStateData.Save(ArtworkData.Name);
            }
        }

        [Header("Level")]
        public Puzzle Puzzle;

        public Belt Belt;
        public Button BackButton;
        public RectTransform PuzzleContainer;
        public RectTransform Frame;
        public TransformGestureTarget PuzzleGestureTarget;
        public Flasher Flasher;

        public Data GetData() => _data;

        private Data _data;
        /// <summary>
        /// Stored once so OnDestroy can remove the very instance that was added to Pause.
        /// </summary>
        private Action _saveOnPause;

        /// <summary>
        /// Unfilled polygons that are not yet on the belt; CreateBeltPolygon draws from it at
        /// random.
        /// </summary>
        private readonly List<PolygonData> _polygonsQueue = new List<PolygonData>();
        private NumbersFontManager _fontManager;
        private PolygonData[] _polygonsData;
        private Polygon _activePolygon;
        private Vector2 _screenPolygonDragZero;
        private Vector3 _startedPolygonDragPos;
        /// <summary>
        /// Counts pieces placed since load; the back button shows an interstitial once this reaches
        /// 10.
        /// </summary>
        private int _placedPolygons;
        private int _step;
        /// <summary>
        /// Built on first use and reused, so StopTween in DestroyPolygonHint targets the same
        /// sequence that was started.
        /// </summary>
        private Tween.BaseTween _showHint;
        private PolygonGlow _polygonGlow;

        public event Action OnPolygonPlaced;

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, except when the game is shutting down.
            AdsHelper.BannerVisibilityChanged += OnBannerVisibilityChanged;
        }

        protected override void Start()
        {
            base.Start();
            AdsHelper.ShowBanner();
            BackButton.OnPressed += OnBackButtonPressed;
            // Applies the layout for the banner's current state right away instead of waiting for
            // the event.
            OnBannerVisibilityChanged(AdsHelper.BannerShown);
        }

        private void OnDestroy() {
            if (Game.IsShuttingDown)
                return;
            // The delegate subscribed to Pause is kept: a new one from the _data struct would be
            // bound to another boxed copy and never match.
            HiveFoundation.Instance.Pause -= _saveOnPause;
            AdsHelper.BannerVisibilityChanged -= OnBannerVisibilityChanged;
        }

        private void OnBannerVisibilityChanged(bool visible)
        {
            // Visible on iPhone X gives 125, visible elsewhere 80, hidden 0. For example, with 125
            // the container sits at y = 100 - 125 = -25 and the puzzle at y = 125; with 0 they sit
            // at 100 and 0.
            var offset = visible ? iPhone.IsIPhoneX ? 125 : 80 : 0;
            PuzzleContainer.localPosition = Vector3.up * (100 - offset);
            Puzzle.transform.localPosition = Vector3.up * offset;
        }

        public override void OnLoaded(object data) {
            base.OnLoaded(data);

            // Unboxing to the struct throws if data is null or of another type.
            _data = (Data) data;
            var artworkData = _data.ArtworkData;

            // With no saved state, fresh state is built from the artwork.
            if (_data.MeshStateData == null)
                _data.MeshStateData = MeshStateData.Create(artworkData);
            _fontManager = gameObject.GetComponent<NumbersFontManager>();

            var mesh = _data.ArtworkData.Mesh;
            // Without a mesh the method stops here, so no Pause handler is added and the belt
            // stays empty.
            if (mesh == null)
                return;
            var meshStateData = _data.MeshStateData;
            meshStateData.Edited = true;

            Puzzle.Mesh = mesh;
            // ApplyPolygonsData stores the polygon data. RefreshPolygonsQueue below indexes that
            // array, so it depends on the callback having run by then.
            Puzzle.Postprocess(PUZZLE_REF_SIZE, ApplyPolygonsData, !artworkData.Surprise, _fontManager);
            Puzzle.ApplyProgress(meshStateData.Progress);

            RefreshPolygonsQueue();
            FillBelt();
            _saveOnPause = _data.Save;
            HiveFoundation.Instance.Pause += _saveOnPause;

            // An already finished picture goes straight to the result screen without the victory
            // effects.
            if (Puzzle.IsFullyPainted)
                ShowResult(false);
            else if (_data.Tutorial || !Player.Instance.TutorialIsShown) {
                PuzzleGestureTarget.Collider.enabled = false;
                transform.RunTween(new Tween.Sequence {
                    new Tween.Delay(1.5f),
                    new Tween.InvokeAction(() => {
                        Tutorial.Show(this, () => {
                            if (_data.Tutorial)
                                Exit();
                            StorageFileSingleton<Player>.Instance.TutorialIsShown = true;
                        });
                    })
                });
            }


            // The back button slides in after 2 seconds unless the result screen is already up.
            if (!Puzzle.IsFullyPainted)
                ShowBackButton(2);

            Analytics.FailPictureResult(_data.ArtworkData);
        }

        private void RefreshPolygonsQueue() {
            _polygonsQueue.Clear();

            // Progress[i] pairs with _polygonsData[i], and values of 0 or less mean unfilled. For
            // example, Progress {1, 0, 0} queues polygons 1 and 2.
            for (var i = 0; i < _data.MeshStateData.Progress.Length; i++) {
                if (_data.MeshStateData.Progress[i] <= 0)
                    _polygonsQueue.Add(_polygonsData[i]);
            }
        }

        /// <summary>
        /// Used by REPLAY: it zeroes progress in place, empties history, then rebuilds the queue
        /// and the belt.
        /// </summary>
        private void ClearProgress()
        {
            _data.MeshStateData.History.Clear();
            var progress = _data.MeshStateData.Progress;

            for (int i = 0, length = progress.Length; i < length; i++)
            {
                progress[i] = 0;
            }

            Puzzle.ApplyProgress(progress);
            RefreshPolygonsQueue();
            // The rebuilt queue holds every polygon, including those already on the belt, so the
            // belt is emptied first to avoid duplicates.
            Belt.Clear();
            FillBelt();
        }

        private void ApplyPolygonsData(PolygonData[] data) {
            _polygonsData = data;
        }

        private bool CreateBeltPolygon() {
            // Returns false once the queue is empty or the belt holds 10 pieces, which ends
            // FillBelt's loop.
            if (_polygonsQueue.Count == 0 || Belt.Count >= 10)
                return false;
            var idx = 0;
            if (_polygonsQueue.Count > 1)
                idx = Help.Random.Next(_polygonsQueue.Count);
            // Each belt piece's gesture reports to OnPolygonDragged, which drives dragging and
            // dropping.
            Belt.AddPolygon(_polygonsQueue[idx], _fontManager).Gesture.StateChanged += OnPolygonDragged;
            _polygonsQueue.RemoveAt(idx);
            return true;
        }

        private void FillBelt() {
            // Tops the belt up: with 3 pieces on it and 20 queued, seven are added.
            while (CreateBeltPolygon())
                ;
        }

        private void CreatePolygonHint() {
            // The glow appears 7 seconds into a drag, at the active piece's slot incenter.
            if (_showHint == null)
                _showHint = new Tween.Sequence(new Tween.Delay(7),
                    new Tween.InvokeAction(CreatePolygonHintAction, true));
            transform.RunTween(_showHint);
        }

        private void CreatePolygonHintAction() {
            _polygonGlow = PolygonGlow.Create(Puzzle.transform, _activePolygon,
                Puzzle.GetWorldIncenter(_activePolygon.Idx));
        }

        private void DestroyPolygonHint() {
            transform.StopTween(_showHint);
            // Unity's bool conversion skips a glow that was never created or is already destroyed.
            if (_polygonGlow)
                Destroy(_polygonGlow.gameObject);
        }

        private void OnPolygonDragged(object sender, GestureStateChangeEventArgs e) {
            switch (e.State) {
                case Gesture.GestureState.Began:
                    var gesture = (Gesture) sender;
                    _activePolygon = gesture.gameObject.GetComponent<Polygon>();
                    _screenPolygonDragZero = _activePolygon.Gesture.ScreenPosition;

                    // Stores the start position, shifted by Help.Translate and less
                    // ScreenCoords.min. Changed adds the world point of the finger's screen delta
                    // to this base.
                    _startedPolygonDragPos = Help.Translate(_activePolygon.transform.position, 0.0f, 250f, -5f)
                        - (Vector3) Game.Instance.ScreenCoords.min;

                    // Releasing the binding lets the piece follow the finger; it is restored when
                    // the gesture ends.
                    _activePolygon.BindPosition = false;
                    // Matching the puzzle's scale makes the piece the size of its slot at the
                    // current zoom.
                    _activePolygon.transform.localScale = Puzzle.transform.localScale;
                    if (!_data.ArtworkData.Surprise)
                        CreatePolygonHint();
                    break;
                case Gesture.GestureState.Changed:
                    _activePolygon.transform.position = _startedPolygonDragPos +
                        Game.Instance.WorldCamera.ScreenToWorldPoint(_activePolygon.Gesture.ScreenPosition - _screenPolygonDragZero);

                    // Checking during the drag snaps a piece in as soon as it comes within range,
                    // not only on release.
                    CheckActivePolygonInsertion();
                    break;
                case Gesture.GestureState.Ended:
                case Gesture.GestureState.Cancelled:
                case Gesture.GestureState.Failed:
                    // _activePolygon is already null if the piece was placed during Changed.
                    if (_activePolygon != null) {
                        _activePolygon.BindPosition = true;

                        if (!CheckActivePolygonInsertion()) {
                            HapticFeedback.DoHaptic(HapticFeedback.NotificationType.Error);
                            SoundManager.Instance.PlaySfx("Audio/SFX/wrong");
                        } else
                            _activePolygon = null;
                    }

                    DestroyPolygonHint();
                    break;
            }
        }

        /// <summary>
        /// On success it does the whole placement (fill, effects, history, belt refill, completion)
        /// and returns true.
        /// </summary>
        private bool CheckActivePolygonInsertion() {
            if (_activePolygon == null)
                return false;

            var center = Puzzle.GetWorldIncenter(_activePolygon.Idx);
            var d = Vector2.Distance(_activePolygon.transform.position, center);
            // For example, a piece 25 units from the incenter is rejected, while one 20 units away
            // is accepted.
            if (d > DROP_RADIUS)
                return false;

            Belt.RemovePolygon(_activePolygon);
            Puzzle.FillPolygon(_activePolygon.Idx);
            PolygonGlare.Create(Puzzle.transform, _activePolygon, center);

            // The wave always plays on the last piece. After more than 10 filled slots, it plays
            // on about 30% of other placements.
            if (Puzzle.IsFullyPainted || (Puzzle.Filled > 10 && Help.Random.NextDouble() < 0.3)) {
                Puzzle.InvokeWave(_activePolygon.Idx);
                SoundManager.Instance.PlaySfx("Audio/SFX/poly_fuse_v3");
            } else {
                SoundManager.Instance.PlaySfx("Audio/SFX/poly_fuse_v2");
            }

            HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Light);

            _step++;
            _data.MeshStateData.History.Add(_activePolygon.Idx);
            var go = _activePolygon.gameObject;
            // Cleared before Destroy so later gesture events for this piece find no active
            // polygon.
            _activePolygon = null;
            Destroy(go);
            FillBelt();

            _placedPolygons++;
            if (OnPolygonPlaced != null)
                OnPolygonPlaced.Invoke();

            // Completion plays confetti, with a flash in light mode, then sound and analytics,
            // opens the result screen and counts a finished picture.
            if (Puzzle.IsFullyPainted) {
                Confetti.InvokeConfetti(1.2f, () =>
                {
                    if (Player.Instance.LightMode)
                        Flasher.Flash();
                });
                SoundManager.Instance.PlaySfx("Audio/SFX/ready");
                Analytics.ComlitedPictureResult(_data.ArtworkData);
                ShowResult(true);
                Player.Instance.FinishedCount++;
            }

            return true;
        }

        private void ResetPose() {
            // Over 0.25 seconds the puzzle returns to zero position and unit scale, and the
            // background shadow eases linearly from the current x scale to 1.
            Puzzle.transform.RunTween(new Tween.Union {
                new Tween.PositionTo(Vector3.zero, 0.25f, Space.Self, Tween.Axes.XY),
                new Tween.ScaleTo(Vector3.one, 0.25f, Tween.Axes.XY)
            });
            Background.Instance.SetShadowScaleFactor(Puzzle.transform.localScale.x, 1, 0.25f, (t, b, c, d) => Mathf.Lerp(b, c, t));
        }

        private void ShowResult(bool victory) {
            // Gestures stay off until REPLAY turns them back on; results other than EXIT and
            // REPLAY do nothing.
            PuzzleGestureTarget.Collider.enabled = false;
            ResetPose();
            HideBackButton();

            float startDelay = 2f;
            ResultScreen.Show(result => {
                switch (result) {
                    case "EXIT":
                        Exit();
                        break;
                    case "REPLAY":
                        ClearProgress();
                        PuzzleGestureTarget.Collider.enabled = true;
                        ShowBackButton(startDelay);
                        break;
                }
            }, victory, this, scene => {
                // On victory, touch is disabled and an interstitial opens after 4 seconds. Touch
                // comes back through the ad callback or, regardless, 2 seconds after the ad call.
                if (victory) {
                    Game.Instance.ActiveTouch = false;
                    Game.Instance.RunTween(new Tween.Sequence {
                        new Tween.Delay(4.0f),
                        new Tween.InvokeAction(() => {
                            AdsHelper.ShowInterstitial("PaintIsCompleted", (res) => {
                                Game.Instance.ActiveTouch = true;
                            });
                        }),
                        new Tween.Delay(2.0f),
                        new Tween.InvokeAction(() => {
                            Game.Instance.ActiveTouch = true;
                        })
                    });
                }
            });
        }

        private void ShowBackButton(float delay = 0.0f) {
            // Activated before sliding so the tween is visible; it moves to x = 0 after the delay.
            BackButton.gameObject.SetActive(true);
            BackButton.transform.RunTween(new Tween.Sequence {
                new Tween.Delay(delay),
                new Tween.EaseExponentialOut(new Tween.PositionTo(new Vector3(0, 0, 0), 0.6f, Space.Self, Tween.Axes.X))
            });
        }

        private void HideBackButton(bool immediate = false) {
            if (immediate) {
                // The immediate form, used by AnimateIn, parks the button off-screen at x = -300
                // before the scene enters.
                BackButton.transform.localPosition = new Vector3(-300, 0, 0);
                BackButton.gameObject.SetActive(false);
            } else {
                BackButton.transform.RunTween(new Tween.Sequence {
                    new Tween.EaseExponentialIn(new Tween.PositionTo(new Vector3(-300, 0, 0), 0.6f, Space.Self, Tween.Axes.X)),
                    new Tween.InvokeAction(() => { BackButton.gameObject.SetActive(false); })
                });
            }
        }

        private void OnBackButtonPressed(object sender, EventArgs e) {
            // Exit runs first; the interstitial is requested only after at least 10 placements
            // this session.
            Exit();
            if (_placedPolygons >= 10)
                AdsHelper.ShowInterstitial("ExitFromGameplay");
        }

        private void Exit() {
            ResetPose();
            // Saving here covers normal exits, and the Pause handler covers the app being
            // suspended.
            _data.Save();
            Hive.SceneManager.Instance.SwitchScene(new SelfAnimatibleOutTransition(gameObject.scene),
                new SelfAnimatibleInTransition("Gallery"));
        }


        public void AnimateIn(Action onCompleted) {
            HideBackButton(true);
            // The frame enters from the left, and the caller's callback runs when it arrives.
            AnimateInRectTransform(Frame, Vector3.zero, onCompleted);
        }

        private void AnimateInRectTransform(RectTransform rectTransform, Vector2 offset, Action onCompleted = null) {
            // Starts one background width to the left, e.g. -1080 for a width of 1080, then eases
            // to the offset in 0.5 seconds.
            rectTransform.anchoredPosition = Vector2.left * Background.Instance.Width;
            rectTransform.transform.RunTween(new Tween.Sequence {
                new Tween.EaseExponentialOut(new Tween.PositionTo(offset, 0.5f, Space.Self, Tween.Axes.X)),
                new Tween.InvokeAction(onCompleted)
            });
        }

        public void AnimateOut(Action onCompleted) {
            AnimateOutRectTransform(Frame, Vector3.zero, onCompleted);
            // The belt slides out with the frame, but only the frame's completion is reported to
            // the caller.
            AnimateOutRectTransform(Belt.transform as RectTransform, Vector2.zero);
        }

        private void AnimateOutRectTransform(RectTransform rectTransform, Vector2 offset, Action onCompleted = null) {
            rectTransform.transform.RunTween(new Tween.Sequence {
                new Tween.EaseExponentialIn(new Tween.PositionTo(
                    Vector2.right * Background.Instance.Width + offset, 0.5f, Space.Self, Tween.Axes.X)),
                new Tween.InvokeAction(onCompleted)
            });
        }

        /// <summary>
        /// Entry point for other scenes: it animates the current scene out and opens Gameplay with
        /// the given Data.
        /// </summary>
        public static void Switch(Scene from, Data data) {
            Hive.SceneManager.Instance.SwitchScene(new SelfAnimatibleOutTransition(from),
                new SelfAnimatibleInTransition("Gameplay", data));
        }

        public override void OnBackButtonPressed()
        {
            // The platform back action takes the same path as the on-screen back button,
            // interstitial rule included.
            OnBackButtonPressed(this, EventArgs.Empty);
        }
    }
}
