/*
 * Horizontal pager that moves content by its anchoredPosition.x, where page 1 sits at 0 and page n
 * at -(n-1)×width. Init subscribes to a child TransformGesture and sets the bounds. Drags move the
 * content directly, and on release MoveToNearestAnchor snaps to a page boundary measured from
 * where the drag began. SwitchToPage jumps instantly while SoftSwitchToPage animates. The
 * moveToNearestAnchorStarted flag keeps the drag handlers idle while a snap is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using TouchScript.Gestures;

public class PageSelector : MonoBehaviour
{
    public RectTransform content;

    public bool inertion;

    public bool swipesEnabled;

    public string sfx;

    public float width { get; private set; }

    public int currentPageNumber
    {
        get
        {
            // Divides the clamped position by width, floors it, then makes it 1-based. For
            // example, width 100 and x = -250 give floor(2.5) + 1 = 3.
            return (int)(Mathf.Floor(-Mathf.Clamp(content.anchoredPosition.x, maxRightOffset, maxLeftOffset) / width) + 1);
        }
    }

    private float maxRightOffset;
    private float maxLeftOffset;
    private int pageIndex;
    private int previousPageIndex;

    public UnityEvent PageSwitched;
    private float swipeTime;
    private float startPosition;
    private Vector3 targetPosition;
    private bool moveToNearestAnchorStarted;

    public void SoftSwitchToPage(int value)
    {
        var newPosition = content.anchoredPosition;
        // Page numbers are 1-based, so page 3 at width 100 targets x = -200 before clamping.
        var to = -width * (value - 1);
        newPosition.x = Mathf.Clamp(to, maxRightOffset, maxLeftOffset);
        StartCoroutine(MoveToPage(newPosition));
    }

    public void SwitchToPage(int value)
    {
        var newPosition = content.anchoredPosition;
        var to = -width * (value - 1);
        newPosition.x = Mathf.Clamp(to, maxRightOffset, maxLeftOffset);
        content.anchoredPosition = newPosition;
        PageSwitched.Invoke();
    }

    private void PageSwitchedSound()
    {
        SoundManager.Instance.PlaySfx(sfx, false);
    }

    /// <summary>
    /// Must run once before any drag, since it hooks the gesture events. It also removes every
    /// PageSwitched listener, so listeners must be added afterwards.
    /// </summary>
    public void Init(float pageWidth, int numberOfpages)
    {
        width = pageWidth;

        var gesture = GetComponentInChildren<TransformGesture>();
        gesture.TransformStarted += OnTransformStarted;
        gesture.Transformed += OnTransformed;
        gesture.TransformCompleted += OnTransformCompleted;

        maxLeftOffset = 0;
        maxRightOffset = -(numberOfpages - 1) * width;

        pageIndex = 0;
        previousPageIndex = 0;
        PageSwitched.RemoveAllListeners();
    }

    /// <summary>
    /// Resets the bounds, indices and listeners as Init does, but without subscribing the gesture
    /// handlers again.
    /// </summary>
    public void UpdatePage(float pageWidth, int numberOfpages)
    {
        width = pageWidth;

        maxLeftOffset = 0;
        maxRightOffset = -(numberOfpages - 1) * width;

        pageIndex = 0;
        previousPageIndex = 0;
        PageSwitched.RemoveAllListeners();
    }

    private void OnTransformStarted(object sender, EventArgs args)
    {
        // A drag that starts mid-snap jumps straight to the snap target and cancels the animation,
        // so the new drag is measured from a page boundary.
        if (moveToNearestAnchorStarted)
        {
            content.anchoredPosition = targetPosition;
            StopAllCoroutines();
            moveToNearestAnchorStarted = false;
            swipeTime = Time.realtimeSinceStartup;
            startPosition = content.anchoredPosition.x;
        }
        else
        {
            StopAllCoroutines();
            swipeTime = Time.realtimeSinceStartup;
            startPosition = content.anchoredPosition.x;
        }
    }

    private void OnTransformed(object sender, EventArgs args)
    {
        if (!moveToNearestAnchorStarted)
        {
            var gesture = sender as TransformGesture;
            var value = Vector2.right * gesture.DeltaPosition.x;
            var newPosition = content.anchoredPosition;
            // Once content is already past either bound, each delta is cut to an eighth, which
            // resists overdragging.
            if(newPosition.x > maxLeftOffset || newPosition.x < maxRightOffset)
            {
                value /= 8f;
            }
            content.anchoredPosition += value;
            // Truncates toward zero and is used only to detect a change that should fire
            // PageSwitched.
            pageIndex = (int)(content.anchoredPosition.x / width);
            if (pageIndex != previousPageIndex)
            {
                PageSwitched.Invoke();
                previousPageIndex = pageIndex;
            }
        }
    }

    private void OnTransformCompleted(object sender, EventArgs args)
    {
        if (!moveToNearestAnchorStarted)
        {
            swipeTime = Time.realtimeSinceStartup - swipeTime;
            StartCoroutine(MoveToNearestAnchor());
        }
    }

    private IEnumerator MoveToNearestAnchor()
    {
        moveToNearestAnchorStarted = true;
        var dragOffset = content.anchoredPosition.x - startPosition;
        var dragSpeed = dragOffset / swipeTime;
        // The drag is measured in pages. With inertion on, a tenth of the speed in pages per
        // second is added.
        var normalizedDragOffset = dragOffset / width;
        if (inertion)
        {
            normalizedDragOffset += dragSpeed / width * 0.1f;
        }
        var animationSpeed = 8f;

        // A short but fast flick (under 0.4 pages and over 1080 units per second) counts as a
        // whole page in the drag's direction.
        if (swipesEnabled && Mathf.Abs(normalizedDragOffset) < 0.4f)
        {
            normalizedDragOffset += Mathf.Abs(dragSpeed) > 1080f ? Mathf.Sign(dragSpeed) : 0f;
        }

        float dragIndex = 0;
        while (Mathf.Abs(normalizedDragOffset) >= 1.6f)
        {
            normalizedDragOffset -= Mathf.Sign(normalizedDragOffset);
            dragIndex += Mathf.Sign(normalizedDragOffset);
        }
        var currentPosition = content.anchoredPosition;
        targetPosition = currentPosition;
        targetPosition.x = startPosition;
        // A remaining fraction beyond 0.4 pages moves one more page. For example, with width 100 a
        // drag of -50 gives -0.5, so dragIndex becomes -1 and the target is startPosition - 100.
        if (normalizedDragOffset > 0f)
        {
            if (normalizedDragOffset > 0.4f)
            {
                dragIndex += 1f;
            }
        }
        else if (normalizedDragOffset < 0f)
        {
            if (normalizedDragOffset < -0.4f)
            {
                dragIndex -= 1f;
            }
        }
        targetPosition.x += width * dragIndex;
        targetPosition.x = Mathf.Clamp(targetPosition.x, maxRightOffset, maxLeftOffset);

        // t advances by animationSpeed per second, so the snap takes about 0.125 s at speed 8.
        // With inertion the speed falls from 8 toward 0.1 as t grows, which eases the motion out.
        // The loop ends only when t is clamped to exactly 1.
        var t = Time.unscaledDeltaTime;
        while (t != 1f)
        {
            yield return null;
            if (inertion)
            {
                animationSpeed = Mathf.Lerp(8f, 0.1f, t);
            }
            t += Time.unscaledDeltaTime * animationSpeed;
            if (t > 1f) t = 1f;
            content.anchoredPosition = Vector2.Lerp(currentPosition, targetPosition, t);
        }
        PageSwitched.Invoke();
        moveToNearestAnchorStarted = false;

        PageSwitchedSound();
    }

    private IEnumerator MoveToPage(Vector2 newPosition)
    {
        var startPosition = content.anchoredPosition;
        // The step scales inversely with the number of pages to cover, about 0.1 s per page. The
        // loop condition skips everything when the content is already at the target, so a
        // pagesToSwitch of zero is never used as a divisor.
        var pagesToSwitch = Mathf.Abs(startPosition.x - newPosition.x) / width;
        var t = 0f;
        while (t < 1f && content.anchoredPosition.x != newPosition.x)
        {
            yield return null;
            t += Time.unscaledDeltaTime / pagesToSwitch * 10f;
            if (t > 1f) t = 1f;

            content.anchoredPosition = Vector3.Lerp(startPosition, newPosition, t);
            PageSwitched.Invoke();
        }
    }
}
