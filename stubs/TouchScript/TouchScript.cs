// Stand-in for TouchScript (TouchScript, TouchScript.Gestures): gestures take their input from the
// host or a test through TouchManager: a finger put on an object, moved to a screen point and
// lifted; a tap; a pinch. No input reaches a gesture whose object is inactive, whose Collider2D is
// disabled, or while touch is switched off; while a dialog is open, only its own objects are
// touched.
using System;
using System.Collections.Generic;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine;

namespace TouchScript
{
    /// <summary>
    /// This stub's TouchManager is a static class driven by direct calls, unlike TouchScript's,
    /// which is a component reached through TouchManager.Instance and fed by input sources.
    /// </summary>
    public static class TouchManager
    {
        private static readonly List<TransformGesture> _touched = new List<TransformGesture>();
        private static Vector2 _finger;

        static TouchManager()
        {
            Engine.Resetting += () =>
            {
                Enabled = true;
                _touched.Clear();
            };
        }

        public static bool Enabled { get; set; } = true;

        private static Camera Camera => Game.Instance.WorldCamera;

        private static Vector2 ScreenPositionOf(GameObject target) => Camera.WorldToScreenPoint(target.transform.position);

        /// <summary>
        /// Gestures are picked from the target object's own components here, not by a raycast hit
        /// test at the touch point as in TouchScript; Receives and Covered do the filtering a hit
        /// test would.
        /// </summary>
        private static IEnumerable<T> Receivers<T>(GameObject target) where T : Gesture =>
            Covered(target) ? Enumerable.Empty<T>() : target.FindAll<T>().Where(g => g.Receives).ToList();

        /// <summary>The topmost open dialog and its shade cover the screen and take a touch outside it.</summary>
        private static bool Covered(GameObject target)
        {
            var dialog = Hive.Dialog.Top;
            if (dialog == null)
            {
                return false;
            }

            for (var transform = target.transform; transform != null; transform = transform.parent)
            {
                if (transform == dialog.transform)
                {
                    return false;
                }
            }

            Debug.Log($"Touch: {target.name} is under {dialog.name}, dropped");
            return true;
        }

        public static void Tap(GameObject target)
        {
            foreach (var gesture in Receivers<TapGesture>(target))
            {
                gesture.Tap(ScreenPositionOf(target));
            }
        }

        /// <summary>Puts a finger on the object; its transform gestures begin.</summary>
        public static void Touch(GameObject target)
        {
            Release();
            _finger = ScreenPositionOf(target);
            _touched.AddRange(Receivers<TransformGesture>(target));
            _touched.ForEach(g => g.Transform(Gesture.GestureState.Began, _finger, Vector3.zero, 1f));
        }

        public static void Move(Vector2 screenPosition)
        {
            var delta = Camera.ScreenToWorldPoint(screenPosition) - Camera.ScreenToWorldPoint(_finger);
            _finger = screenPosition;
            Active().ForEach(g => g.Transform(Gesture.GestureState.Changed, _finger, delta, 1f));
        }

        public static void Release()
        {
            Active().ForEach(g => g.Transform(Gesture.GestureState.Ended, _finger, Vector3.zero, 1f));
            _touched.Clear();
        }

        /// <summary>
        /// One finger carries the whole pinch here, as a single Changed step with the scale factor
        /// between Began and Ended, whereas TouchScript's TransformGesture scales only with two or
        /// more pointers.
        /// </summary>
        public static void Pinch(GameObject target, float factor)
        {
            Touch(target);
            Active().ForEach(g => g.Transform(Gesture.GestureState.Changed, _finger, Vector3.zero, factor));
            Release();
        }

        private static List<TransformGesture> Active() =>
            _touched.Where(g => g != null && (g.State == Gesture.GestureState.Began || g.State == Gesture.GestureState.Changed)).ToList();
    }
}

namespace TouchScript.Gestures
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public GestureStateChangeEventArgs(Gesture.GestureState state)
        {
            State = state;
        }

        public Gesture.GestureState State { get; }
    }

    public class Gesture : MonoBehaviour
    {
        public enum GestureState
        {
            Idle,
            Began,
            Changed,
            Ended,
            Cancelled,
            Failed,
            Recognized,
        }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;

        public GestureState State { get; private set; }
        public Vector2 ScreenPosition { get; protected set; }

        internal bool Receives =>
            TouchManager.Enabled && gameObject.activeInHierarchy && gameObject.FindAll<Collider2D>().All(c => c.enabled);

        protected void SetState(GestureState state)
        {
            State = state;
            StateChanged?.Invoke(this, new GestureStateChangeEventArgs(state));
        }

        /// <summary>A gesture whose object goes away while it runs is cancelled.</summary>
        private void OnDestroy()
        {
            if (State == GestureState.Began || State == GestureState.Changed)
            {
                SetState(GestureState.Cancelled);
            }
        }
    }

    public class TransformGesture : Gesture
    {
        public event EventHandler<EventArgs> TransformStarted;
        public event EventHandler<EventArgs> Transformed;
        public event EventHandler<EventArgs> TransformCompleted;

        /// <summary>In world units.</summary>
        public Vector3 DeltaPosition { get; private set; }
        public float DeltaScale { get; private set; } = 1f;

        internal void Transform(GestureState state, Vector2 screenPosition, Vector3 deltaPosition, float deltaScale)
        {
            ScreenPosition = screenPosition;
            DeltaPosition = deltaPosition;
            DeltaScale = deltaScale;
            SetState(state);
            var handler = state == GestureState.Began ? TransformStarted : state == GestureState.Changed ? Transformed : TransformCompleted;
            handler?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TapGesture : Gesture
    {
        public event EventHandler<EventArgs> Tapped;

        internal void Tap(Vector2 screenPosition)
        {
            ScreenPosition = screenPosition;
            SetState(GestureState.Recognized);
            Tapped?.Invoke(this, EventArgs.Empty);
            SetState(GestureState.Idle);
        }
    }
}

namespace TouchScript.Gestures.TransformGestures
{
    /// <summary>The game names this namespace but calls nothing in it.</summary>
    internal static class Marker
    {
    }
}
