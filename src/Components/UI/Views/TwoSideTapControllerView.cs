/*
 * Turns taps on a left and a right screen region into global tap events and detects long presses
 * per side. The region callbacks fire Tap, TapDown and TapUp at once, and a down also marks that
 * side as pressed. Update then adds frame time to each pressed side; once 0.2 seconds have passed,
 * it fires TapDownLong a single time and flags the side as long-pressed. On release, TapUpLong
 * follows TapUp if a long press was flagged, and the released side's state is cleared. Listeners
 * subscribe to the static events in TapEvents, so they are shared by every instance.
 */
using System;
using MarkLight.Views.UI;
using UnityEngine;

namespace Components.UI.Views
{
    public sealed class TwoSideTapControllerView : UIView
    {
        public InteractableRegion LeftClickableArea;
        public InteractableRegion RightClickableArea;

        private TapInfo _leftTap;
        private TapInfo _rightTap;

        public void OnTapOrClick(InteractableRegion sender)
        {
            FireEvent(TapEvents.EventType.Tap, sender);
        }

        public void OnTapOrClickDown(InteractableRegion sender)
        {
            FireEvent(TapEvents.EventType.TapDown, sender);
            StartPress(sender);
        }

        /// <summary>
        /// TapUpLong is sent only when the region that was released was itself long-pressed.
        /// </summary>
        public void OnTapOrClickUp(InteractableRegion sender)
        {
            FireEvent(TapEvents.EventType.TapUp, sender);
            if ((GetSide(sender).Equals(ViewSide.Left) ? _leftTap : _rightTap).LongPressed)
            {
                FireEvent(TapEvents.EventType.TapUpLong, sender);
            }
            ResetTaps(sender);
        }

        private void Start()
        {
            // Example: at 60 frames per second, with about 0.0167 seconds per frame, the 0.2
            // second threshold is reached around the twelfth Update after the press.
            _leftTap = new TapInfo(0.2f, ViewSide.Left);
            _rightTap = new TapInfo(0.2f, ViewSide.Right);
        }

        void Update()
        {
            // The ref parameters make CheckTap change the stored structs; working on a copy would
            // lose the added time and flags.
            CheckTap(ref _leftTap);
            CheckTap(ref _rightTap);
        }
        private void FireEvent(TapEvents.EventType eventType, InteractableRegion interactableRegion)
        {
            TapEvents.FireEvent(eventType, GetSide(interactableRegion).Equals(ViewSide.Left) ? TapEventArgs.CreatEventArgs(ViewSide.Left) : TapEventArgs.CreatEventArgs(ViewSide.Right));
        }

        private void FireEvent(TapEvents.EventType eventType, ViewSide side)
        {
            TapEvents.FireEvent(eventType, TapEventArgs.CreatEventArgs(side));
        }

        private ViewSide GetSide(InteractableRegion interactableRegion)
        {
            // Any region whose Id is not LeftClickableArea, ignoring case, counts as the right
            // side.
            return interactableRegion.Id.Equals("LeftClickableArea", StringComparison.OrdinalIgnoreCase) ? ViewSide.Left : ViewSide.Right;
        }

        /// <summary>
        /// Reset clears Pressed and the timer right after firing, so TapDownLong fires once per
        /// press, while LongPressed stays set until release.
        /// </summary>
        private void CheckTap(ref TapInfo tapInfo)
        {
            if (tapInfo.Pressed)
            {
                if (tapInfo.Elapsed())
                {
                    FireEvent(TapEvents.EventType.TapDownLong, tapInfo.Side);
                    tapInfo.LongPressed = true;
                    tapInfo.Reset();
                }
            }
        }

        private void ResetTaps(InteractableRegion interactableRegion)
        {
            if (GetSide(interactableRegion).Equals(ViewSide.Left))
            {
                _leftTap.Reset();
                _leftTap.LongPressed = false;
            }
            else
            {
                _rightTap.Reset();
                _rightTap.LongPressed = false;
            }
        }

        private void StartPress(InteractableRegion interactableRegion)
        {
            if (GetSide(interactableRegion).Equals(ViewSide.Left))
            {
                _leftTap.Pressed = true;
            }
            else
            {
                _rightTap.Pressed = true;
            }
        }

        public enum ViewSide
        {
            Left,
            Right,
        }

        /// <summary>
        /// A mutable struct, so its changes only stick when they are made on the field itself or
        /// through ref.
        /// </summary>
        private struct TapInfo
        {
            private ViewSide _side;
            private bool _pressed;
            private float _time;
            private float _threshold;

            private TapInfo(bool pressed, float time, float threshold, ViewSide side)
            {
                // Zeroes every field first, including the hidden backing field of LongPressed,
                // which a struct constructor must assign before it finishes.
                this = new TapInfo();
                _pressed = pressed;
                _time = time;
                _threshold = threshold;
                _side = side;
            }

            public TapInfo(float threshold, ViewSide side) : this(false, 0f, threshold, side)
            {
                _threshold = threshold;
                _side = side;
            }

            public float Threshold { get { return _threshold; } }

            public float Time
            {
                get { return _time; }
                set { _time = value; }
            }

            public bool Pressed
            {
                get { return _pressed; }
                set { _pressed = value; }
            }

            public ViewSide Side { get { return _side; } }

            public bool LongPressed { get; set; }

            /// <summary>
            /// Adds this frame's time before comparing, so the first call can already succeed if a
            /// single frame lasts at least the threshold.
            /// </summary>
            public bool Elapsed()
            {
                _time += UnityEngine.Time.deltaTime;
                return Time >= Threshold;
            }

            public void Reset()
            {
                _pressed = false;
                _time = 0f;
            }
        }

        public static class TapEvents
        {
            public enum EventType
            {
                Tap,
                TapDown,
                TapUp,
                TapDownLong,
                TapUpLong
            }

            /// <summary>
            /// Each event starts with an empty handler, so firing it with no subscribers does
            /// nothing.
            /// </summary>
            public static event Action<TapEventArgs> OnTap = (args) => { };
            public static event Action<TapEventArgs> OnTapDown = (args) => { };
            public static event Action<TapEventArgs> OnTapUp = (args) => { };
            public static event Action<TapEventArgs> OnTapDownLong = (args) => { };
            public static event Action<TapEventArgs> OnTapUpLong = (args) => { };

            /// <summary>
            /// Dispatches to the event matching eventType; a value outside the enum throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public static void FireEvent(EventType eventType, TapEventArgs args)
            {
                switch (eventType)
                {
                    case EventType.Tap:
                        OnTap(args);
                        break;
                    case EventType.TapDown:
                        OnTapDown(args);
                        break;
                    case EventType.TapUp:
                        OnTapUp(args);
                        break;
                    case EventType.TapDownLong:
                        OnTapDownLong(args);
                        break;
                    case EventType.TapUpLong:
                        OnTapUpLong(args);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("eventType", eventType, null);
                }
            }
        }

        /// <summary>
        /// Carries only the side; instances come from CreatEventArgs because the constructor is
        /// private.
        /// </summary>
        public struct TapEventArgs
        {
            private ViewSide _side;

            private TapEventArgs(ViewSide side)
            {
                _side = side;
            }

            public ViewSide Side { get { return _side; } }

            public static TapEventArgs CreatEventArgs(ViewSide side)
            {
                return new TapEventArgs(side);
            }
        }

    }
}
