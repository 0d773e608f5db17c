/*
 * Turns mouse input or the first touch into tap and swipe detection, polled by a caller through
 * Update each frame. A press records a start point. While dragging, the offset from that point is
 * measured each frame. Once the offset exceeds the dead zone, the dominant axis picks the
 * direction, the matching flag is set for that frame, Swiped fires and tracking resets. A held
 * finger then yields no further swipes until it is lifted and pressed again.
 */
using System;
using UnityEngine;

namespace Components
{
    public class Swiper
    {
        public enum SwipeEventType
        {
            Left,
            Right,
            Up,
            Down,
            None
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<SwipeEventType> Swiped = (e) => { };

        private bool _tap;

        private bool _swipeLeft;

        private bool _swipeRight;

        private bool _swipeUp;

        private bool _swipeDown;

        private bool _isDragging;

        private Vector2 _startTouch;

        private Vector2 _swipeDelta;

        /// <summary>
        /// Measured in screen pixels, because the deltas come from mouse and touch positions.
        /// </summary>
        private float _deadZone = 125f;

        public bool Tap
        {
            get { return _tap; }
        }

        public bool SwipeLeft
        {
            get { return _swipeLeft; }
        }

        public bool SwipeRight
        {
            get { return _swipeRight; }
        }

        public bool SwipeUp
        {
            get { return _swipeUp; }
        }

        public bool SwipeDown
        {
            get { return _swipeDown; }
        }

        public float DeadZone
        {
            get { return _deadZone; }
            set { _deadZone = value; }
        }

        public bool IsDragging
        {
            get { return _isDragging; }
        }

        public void Update()
        {
            // The flags are per frame: every call clears them, so readers see them true only in
            // the Update that detected the swipe.
            _tap = _swipeLeft = _swipeRight = _swipeUp = _swipeDown = false;

            #region Standalone Inputs

            if (Input.GetMouseButtonDown(0))
            {
                _tap = true;

                _isDragging = true;

                _startTouch = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A mouse release resets tracking without raising Swiped, unlike a touch release.
                _isDragging = false;

                Reset();
            }

            #endregion

            #region Mobile Inputs

            if (Input.touches.Length > 0)
            {
                // Only the first touch is ever read.
                if (IsTouch(TouchPhase.Began))
                {
                    _tap = true;

                    _isDragging = true;

                    _startTouch = Input.touches[0].position;
                }
                else if (IsTouch(TouchPhase.Ended) || IsTouch(TouchPhase.Canceled))
                {
                    _isDragging = false;

                    // The flags were cleared at the top of this call and are set only further
                    // down, so this always reports None.
                    Swiped(GetSwipeDirection());

                    Reset();
                }
            }

            #endregion

            #region Calculate Distance

            // The delta is recomputed from the start point each frame, not accumulated.
            _swipeDelta = Vector2.zero;

            if (_isDragging)
            {
                if (Input.touches.Length > 0)
                {
                    // When touches exist they take precedence over the mouse.
                    _swipeDelta = Input.touches[0].position - _startTouch;
                }
                else if (Input.GetMouseButton(0))
                {
                    _swipeDelta = (Vector2)Input.mousePosition - _startTouch;
                }
            }

            #endregion

            #region Did we cross the deadzone?

            // Example: a delta of (-200, 50) has magnitude about 206, which is over 125, and |x| >
            // |y| with x < 0, so it is Left. A delta of (90, 90) has magnitude about 127, but |x|
            // is not greater than |y|, so ties go to the vertical branch and give Up.
            if (_swipeDelta.magnitude > _deadZone)
            {
                //This is a confirmed swipe

                if (Mathf.Abs(_swipeDelta.x) > Mathf.Abs(_swipeDelta.y))
                {
                    //Left or Right

                    if (_swipeDelta.x < 0)
                    {
                        _swipeLeft = true;

                        Swiped(SwipeEventType.Left);
                    }
                    else
                    {
                        _swipeRight = true;

                        Swiped(SwipeEventType.Right);
                    }
                }
                else
                {
                    //Up or down

                    if (_swipeDelta.y < 0)
                    {
                        _swipeDown = true;

                        Swiped(SwipeEventType.Down);
                    }
                    else
                    {
                        _swipeUp = true;

                        Swiped(SwipeEventType.Up);
                    }
                }

                //Reset
                Reset();
            }

            #endregion
        }

        /// <summary>
        /// At most one flag is set per frame, so the check order only matters for the fallback to
        /// None.
        /// </summary>
        private SwipeEventType GetSwipeDirection()
        {
            if (_swipeLeft)
            {
                return SwipeEventType.Left;
            }
            if (_swipeRight)
            {
                return SwipeEventType.Right;
            }
            if (_swipeUp)
            {
                return SwipeEventType.Up;
            }
            if (_swipeDown)
            {
                return SwipeEventType.Down;
            }

            return SwipeEventType.None;
        }

        /// <summary>
        /// Clearing _isDragging means a new press is needed before another swipe can register.
        /// </summary>
        private void Reset()
        {
            _startTouch = _swipeDelta = Vector2.zero;

            _isDragging = false;
        }

        /// <summary>
        /// Callers must first ensure the touch exists, because an out-of-range index throws.
        /// </summary>
        private static bool IsTouch(TouchPhase phase, int index = 0)
        {
            return Input.touches[index].phase == phase;
        }
    }
}
