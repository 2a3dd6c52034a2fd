/*
 * Loads the result scene through the self-animated transition. The callbacks and the game travel
 * in a private Data object, which OnLoaded receives before Start uses it. The frame slides up from
 * one background height below on the way in and back down on the way out. Only after it has
 * arrived do the transition's completion and OnShown run. Replay and exit unload the scene and
 * report REPLAY or EXIT; share sends a screenshot with the game hashtag, counts it and logs it.
 */
using System;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using Tween;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PolyArtbook
{
    /// <summary>
    /// Over the finished picture: replay, exit or share it.
    /// </summary>
    public class ResultScreen : SceneScreen, ISelfAnimatible
    {
        private const float SLIDE_TIME = 0.5f;

        private class Data
        {
            public Action<string> OnResult;
            public bool Victory;
            public Gameplay Gameplay;
            public Action<Scene> OnShown;
        }

        [SerializeField]
        private RectTransform _frame;

        [SerializeField]
        private Button _replayButton, _exitButton, _shareButton;

        [SerializeField]
        private Localized _title, _replayLabel, _exitLabel;

        [SerializeField]
        private Screenshoter _screenshoter;

        private Data _data;

        public static void Show(Action<string> onResult, bool victory, Gameplay gameplay, Action<Scene> onShown)
        {
            Hive.SceneManager.Instance.LoadScene(new SelfAnimatibleInTransition("ResultScreen",
                new Data { OnResult = onResult, Victory = victory, Gameplay = gameplay, OnShown = onShown }));
        }

        public override void OnLoaded(object data)
        {
            base.OnLoaded(data);
            // The cast must match the Data built in Show, and Start relies on _data being set
            // here.
            _data = (Data)data;
        }

        protected override void Start()
        {
            base.Start();
            _title.LocalizationKey = _data.Victory ? "Result.Victory" : "Result.Finished";
            _replayLabel.LocalizationKey = "Result.Replay";
            _exitLabel.LocalizationKey = "Result.Exit";

            _replayButton.OnPressed += (sender, args) => Close("REPLAY");
            _exitButton.OnPressed += (sender, args) => Close("EXIT");
            _shareButton.OnPressed += (sender, args) => Share();
        }

        private void Close(string result)
        {
            Hive.SceneManager.Instance.UnloadScene(new SelfAnimatibleOutTransition(gameObject.scene));
            // OnResult is called right after UnloadScene is requested, not from the slide-out's
            // completion.
            _data.OnResult(result);
        }

        private void Share()
        {
            NativeShare.Share(_screenshoter.Take(), Const.GameHashtag);
            // The count grows on every press of share.
            StorageFileSingleton<Player>.Instance.SharedCount++;
            Analytics.AttemtToShare(_data.Gameplay.GetData().ArtworkData, Analytics.SharingDestination.Native, true);
        }

        public void AnimateIn(Action onCompleted)
        {
            // The frame starts Background.Height below its place and eases up to zero, fast at
            // first and slowing at the end.
            _frame.anchoredPosition = Vector3.down * Background.Instance.Height;
            _frame.RunTween(new Sequence(new EaseExponentialOut(new PositionTo(Vector3.zero, SLIDE_TIME, Space.Self)),
                new InvokeAction(() =>
                {
                    onCompleted();
                    _data.OnShown(gameObject.scene);
                })));
        }

        public void AnimateOut(Action onCompleted)
        {
            // This mirrors the entrance: the slide starts slowly and speeds up, and onCompleted
            // runs only once it has ended.
            _frame.RunTween(new Sequence(new EaseExponentialIn(new PositionTo(Vector3.down * Background.Instance.Height, SLIDE_TIME, Space.Self)),
                new InvokeAction(onCompleted)));
        }
    }
}
