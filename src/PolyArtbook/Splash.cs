/*
 * After 1.5 seconds, switches from the splash scene to the gallery, both through self-animated
 * transitions. Its own entrance completes at once. Its exit sends the back meshes flying and fades
 * them to transparent over one second before reporting completion.
 */
using System;
using Hive;
using Tween;
using UnityEngine;

namespace PolyArtbook
{
    /// <summary>
    /// The first screen: the back meshes drift, then fly away and fade as the gallery comes.
    /// </summary>
    public class Splash : SceneScreen, ISelfAnimatible
    {
        private const float SHOW_TIME = 1.5f;
        private const float FLY_AWAY_TIME = 1f;

        [SerializeField]
        private BackMeshes _backMeshes;

        protected override void Start()
        {
            base.Start();
            transform.RunTween(new Sequence(new Delay(SHOW_TIME), new InvokeAction(() =>
                Hive.SceneManager.Instance.SwitchScene(new SelfAnimatibleOutTransition(gameObject.scene),
                    new SelfAnimatibleInTransition("Gallery")))));
        }

        public void AnimateIn(Action onCompleted)
        {
            // Completes at once, since the splash has no entrance animation.
            onCompleted();
        }

        public void AnimateOut(Action onCompleted)
        {
            _backMeshes.FlyAway();
            _backMeshes.RunTween(new Sequence(new ColorTo(Palette.WhiteTransparent, FLY_AWAY_TIME), new InvokeAction(onCompleted)));
        }
    }
}
