/*
 * Lets the player pan and pinch-zoom an object, glide on after release, and tap to zoom in or
 * reset. Start wires both handlers. Both drags and the Inertion coroutine pass through
 * ClampPosition, which softly pulls the position back inside a scale-dependent square.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using Tween;
using Ease;



namespace PolyArtbook
{

	[RequireComponent(typeof(Puzzle))]
	[RequireComponent(typeof(TransformGesture))]
	[RequireComponent(typeof(Collider2D))]
	public class TransformGestureTarget : MonoBehaviour {
		public TransformGesture Touch;
		public TapGesture Tap;
		public Collider2D Collider;
		private Vector3 _prevDetlaPos;
		private Coroutine _inertion;

		public event System.Action OnScaled;
		public event System.Action OnMoved;

		// Use this for initialization
		void Start()
		{
			// The handler captures these and never resets them, so once set they stay true and the
			// events fire at the end of every later gesture.
			bool scaled = false, moved = false;
			Vector3 maxScale = new Vector3(4f, 4f, 1f);
			Touch.StateChanged += (object sender, GestureStateChangeEventArgs e) => 
			{
				switch(Touch.State)
				{
				case Gesture.GestureState.Began: 
					transform.StopAllTweens();
					if (_inertion != null)
						StopCoroutine(_inertion);
					break;

				case Gesture.GestureState.Changed: 
					_prevDetlaPos = Touch.DeltaPosition;
					Vector2 scaleClamp = new Vector2(1f, maxScale.x);
					// Scale stays within 1 to 4 and is applied uniformly to x and y.
					float scale = Mathf.Clamp(transform.localScale.x * Touch.DeltaScale, scaleClamp.x, scaleClamp.y);
					transform.localScale = new Vector3(scale ,scale ,1f);
					transform.localPosition += Touch.DeltaPosition;

					ClampPosition();
					Background.Instance.SetShadowScaleFactor(scale);
					scaled |= Touch.DeltaScale != 1;
					moved |= Touch.DeltaPosition != Vector3.zero;
					break;
					
				case Gesture.GestureState.Ended: 
					if (_inertion != null)
						StopCoroutine(_inertion);
					// After the Lerp below this comes to 0.05 of the last delta plus 0.95 of the
					// previous one.
					Vector3 force = Touch.DeltaPosition * .1f + _prevDetlaPos * .9f;
					force = Vector3.Lerp(force, _prevDetlaPos, .5f);
					_inertion = StartCoroutine(Inertion(force));

					if (scaled && OnScaled != null)
						OnScaled();
					if (moved && OnMoved != null)
						OnMoved();
					break;
				}
			};

			Tap.Tapped += (object sender, System.EventArgs e) => 
			{
				transform.StopAllTweens();

				Vector3 dir = transform.position - Game.Instance.WorldCamera.ScreenToWorldPoint(Tap.ScreenPosition);
				// Room left to zoom: at scale 1 it is 3, so the tap zooms in; at 3.6 it is 0.4, so
				// the view resets.
				float ratio = (maxScale.x - transform.localScale.x);

				if (ratio >= 0.5f)
				{
					float t = 1f;
					transform.RunTween(new EaseExponentialOut(new Union (
						new ScaleTo(maxScale, t, Axes.All), 
						new PositionBy(dir * ratio, t, Space.Self)))
					);

					Background.Instance.SetShadowScaleFactor(transform.localScale.x, 3f, t, Expo.EaseOut);
				}
				else
				{
					float t = 0.25f;
					transform.RunTween(new Union(
						new ScaleTo(1f, t, Axes.All),
						new PositionTo(Vector3.zero, t, Space.Self)));

					Background.Instance.SetShadowScaleFactor(transform.localScale.x, 1f, t, (float time, float from, float to, float duration) => {return Mathf.Lerp(from, to, time);});
				}
			};
		}

		IEnumerator Inertion(Vector3 force)
		{
			// Force shrinks by 0.86 each frame; a 10-unit push falls below 0.01 after about 46
			// frames.
			while(Mathf.Abs(force.x) > 0.01f || Mathf.Abs(force.y) > 0.01f)
			{
				force *= 0.86f;
				transform.localPosition += force;
				ClampPosition();
				yield return null;
			}
		}

		void ClampPosition()
		{
			Vector3 pos = transform.localPosition;
			float width = Game.Instance.ScreenCoords.width;
			
			// A width of 1000 at scale 2 gives a limit of 700.
			float clampValue = (width * .3f) * transform.localScale.x + 100f;
			ClampValue(ref pos.x, -clampValue, clampValue);
			ClampValue(ref pos.y, -clampValue, clampValue);
			transform.localPosition = pos;
		}

		void ClampValue(ref float f, float min, float max)
		{
			// Halves the overshoot per call rather than snapping to the limit, so x = 800 against
			// 700 becomes 750; repeated calls converge to the edge.
			if (f > max)
				f = Mathf.Lerp(max, f, 0.5f);
			else if (f < min)
				f = Mathf.Lerp(f, min, 0.5f);
		}
	}
}
