/*
 * Runs a tutorial in which an animated finger drags the first belt polygon to its place, then two
 * fingers show a pinch-out, and the first scale gesture closes it. Show fills the private
 * references before Start runs. Each step unsubscribes its own handler, so it runs once.
 */
using System;
using UnityEngine;
using Tween;

namespace PolyArtbook
{
    public class Tutorial : MonoBehaviour
    {
        [SerializeField]
        private TutorialFinger _finger1, _finger2;

        private Gameplay _gameplay;
        private TransformGestureTarget _gestureTarget;
        private Action _onClose;

        private void Start()
        {
            DragAction();
        }

        private float ScreenWidht { get { return Background.Instance.Width; } }

        private void DragAction()
        {
            // The puzzle collider stays off until a polygon is placed, when ScaleAction turns it
            // back on.
            _gameplay.OnPolygonPlaced += ScaleAction;
            _gestureTarget.Collider.enabled = false;

            Polygon polygon = _gameplay.Belt.Polygons[0];
            Vector3 offset = Vector3.back * 3;

            // The finger runs from the polygon on the belt to its incenter in the puzzle, with
            // both points shifted -3 on z.
            FingerMotion(_finger1, polygon.transform.position + offset, _gameplay.Puzzle.GetWorldIncenter(polygon.Idx) + offset, space: Space.World, optionalDelay: 0f);
            HideFinger(_finger2, 0.25f);
        }

        void ScaleAction()
        {
            _gameplay.Belt.Enabled(false);
            _gestureTarget.Collider.enabled = true;
            // The fingers move apart from 140 to 300 units on each side in local space, acting out
            // the pinch-out.
            FingerMotion(_finger1, Vector3.left * 140, Vector3.left * 300, optionalDelay: 0f);
            FingerMotion(_finger2, Vector3.right * 140, Vector3.right * 300, optionalDelay: 0f);

            _gameplay.OnPolygonPlaced -= ScaleAction;
            _gestureTarget.OnScaled += Exit;
        }

        void Exit()
        {
            _gestureTarget.OnScaled -= Exit;
            HideFinger(_finger1, 0.25f);
            HideFinger(_finger2, 0.25f);
            _gameplay.Belt.Enabled(true);

            if (_onClose != null)
                _onClose();
            // The delay outlasts the 0.25-second finger fade.
            Destroy(gameObject, 0.3f);
        }

        void HideFinger(TutorialFinger finger, float time = 0.25f)
        {
            if (!finger)
                return;
            finger.transform.StopAllTweens();
            finger.View.StopAllTweens();
            finger.View.RunTween(new ColorTo(new Color(1f, 1f, 1f, 0f), time), Tween.TimeMode.Scaled);
        }

        void FingerMotion(TutorialFinger finger, Vector3 startPosition, Vector3 finalPosition, Space space = Space.Self, float optionalDelay = 0f)
        {
            if (!finger)
                return;
            // Both ends take the smaller z, so the finger keeps one depth through the whole loop.
            startPosition.z = Mathf.Min(startPosition.z, finalPosition.z);
            finalPosition.z = Mathf.Min(startPosition.z, finalPosition.z);
            finger.transform.StopAllTweens();
            finger.View.StopAllTweens();
            // Each cycle lasts 3.25 seconds plus optionalDelay: 0.5 + 0.5 + 0.25 + optionalDelay +
            // 1 + 1.
            finger.transform.RunTween(new RepeatForever(new Sequence(
               new InvokeAction(() => { finger.View.SetSprite("Finger"); }, true),
               new PositionTo(startPosition, 0.5f, space),
               new Delay(0.5f),
               new InvokeAction(() => { finger.View.SetSprite("FingerPress"); }, true),
               new Delay(0.25f),
               new InvokeAction(() => { finger.View.SetSprite("FingerPressed"); }, true),
               new Delay(optionalDelay),
               new PositionTo(finalPosition, 1f, space),
               new Delay(1f)
               )));

            // This cycle also lasts 3.25 + optionalDelay, matching the motion: fully visible from
            // 1 s, fading out at 2.75 + optionalDelay, after the move ends at 2.25 +
            // optionalDelay.
            finger.View.RunTween(new RepeatForever(new Sequence(
                    new Delay(0.5f),
                    new ColorTo(Color.white, 0.5f),
                    new Delay(1.75f + optionalDelay),
                    new ColorTo(new Color(1f, 1f, 1f, 0f), 0.25f),
                    new Delay(0.25f)
                )));
        }

        public static void Show(Gameplay gameplay, Action onClose = null)
        {
            // Instantiate runs Awake at once but Start only later, so these fields are set in time
            // for DragAction.
            Tutorial t = Instantiate(Resources.Load<Tutorial>(Prefabs.Tutorial), gameplay.transform);
            t._gameplay = gameplay;
            t._gestureTarget = gameplay.PuzzleGestureTarget;
            t._onClose = onClose;
        }
    }
}
