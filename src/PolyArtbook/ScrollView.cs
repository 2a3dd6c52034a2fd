/*
 * Drag-scrolled content panel. Each gesture step moves the content by the delta masked by _axis,
 * and Update adds decaying inertia after release. The content is clamped within half the amount by
 * which it overflows the working area. While dragging, _elasticityValue is 1 and the limit is
 * widened by _elasticity; after release the value decays, so the limit shrinks back and pulls
 * overdragged content in.
 */
using System;
using System.Collections;
using UnityEngine;
using TouchScript.Gestures;

namespace PolyArtbook
{
    public class ScrollView : MonoBehaviour
    {
        [SerializeField]
        private TransformGesture _transformGesture;

        [SerializeField]
        private RectTransform _content;

        /// <summary>
        /// Per-axis mask: 1 lets an axis scroll and 0 locks it, because both the drags and the
        /// limits are multiplied by it.
        /// </summary>
        [SerializeField]
        private Vector3 _axis;

        [SerializeField]
        private float
            _inertia;

        [SerializeField]
        private float _elasticity;
        [SerializeField]
        private float _elasticityFactor = 1f;

        [SerializeField]
        private RectTransform _workingArea;

        /// <summary>
        /// Holds the last drag step. It is halved each frame, so a pause before release leaves
        /// little inertia.
        /// </summary>
        private Vector3 _transformValue;

        private Vector3 _inetriaValue;

        private bool _transformCompleted;

        private float _elasticityValue;

        public RectTransform content
        {
            get
            {
                return _content;
            }
        }

        void Awake()
        {
            _transformGesture.Transformed += (object sender, EventArgs args) =>
            {
                _transformValue = Vector3.Scale(_transformGesture.DeltaPosition, _axis);
                _content.position += _transformValue;
                ClampPosition();
                _transformCompleted = false;
                _elasticityValue = 1f;
            };
            _transformGesture.TransformCompleted += (object sender, EventArgs args) =>
            {
                if(_inertia > 0)
                {
                    // Inertia starts only when _inertia is positive. Each frame it then loses
                    // _inertia × deltaTime of itself.
                    _inetriaValue = _transformValue;
                }
                _transformCompleted = true;
            };
        }

        void Update()
        {
            if (_inetriaValue.magnitude > 0f)
            {
                _content.position += _inetriaValue;
                _inetriaValue -= _inetriaValue * _inertia * Time.deltaTime;
            }
            if (_transformValue.magnitude > 0f)
            {
                _transformValue -= _transformValue / 2;
            }
            if (_transformCompleted)
            {
                _elasticityValue -= _elasticityValue * _elasticityFactor * Time.deltaTime;
            }
            ClampPosition();
        }

        private Vector2 GetMaxOffset()
        {
            // For example, content 1000 high in a 600-high working area allows ±200 on y; content
            // smaller than the area allows no movement.
            return Vector3.Scale(new Vector2(Mathf.Max(_content.rect.width - _workingArea.rect.width, 0f), Mathf.Max(_content.rect.height - _workingArea.rect.height, 0f)) / 2f, _axis);
        }

        private void ClampPosition()
        {
            var offset = (Vector2)_content.localPosition;
            var maxOffset = GetMaxOffset();
            maxOffset.x = Mathf.Max(maxOffset.x, 0f);
            maxOffset.y = Mathf.Max(maxOffset.y, 0f);
            var newPosition = (Vector2)_content.localPosition;
            ClampAxis(offset.x, maxOffset.x, ref newPosition.x);
            ClampAxis(offset.y, maxOffset.y, ref newPosition.y);
            _content.localPosition = newPosition;
        }

        private void ClampAxis(float offset, float maxOffset, ref float localPosition)
        {
            // The limit blends from maxOffset at an elasticity value of 0 to maxOffset +
            // _elasticity at 1. For example, 200 and 50 give 250 while dragging and 225 at 0.5.
            maxOffset = Mathf.Lerp(maxOffset, maxOffset + _elasticity, _elasticityValue);
            if (offset > maxOffset)
            {
                localPosition = maxOffset;
            }
            if (offset < -maxOffset)
            {
                localPosition = -maxOffset;
            }
        }

        public void ResetContentPosition()
        {
            StartCoroutine(ResetContentPositionCoroutine());
        }

        private IEnumerator ResetContentPositionCoroutine()
        {
            // The target is the positive limit on the scrolling axes, not zero. Because t grows by
            // elapsed seconds, this ends after about one second, lerping from the current position
            // each frame.
            var defaultPosition = (Vector3)GetMaxOffset();
            var t = 0f;
            while (t < 1f)
            {
                t += Time.deltaTime;
                _content.localPosition = Vector3.Lerp(_content.localPosition, defaultPosition, t);
                yield return null;
            }
        }
    }
}
