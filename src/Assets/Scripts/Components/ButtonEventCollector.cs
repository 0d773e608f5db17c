/*
 * Turns UI pointer down and up on this object into press events. A press raises OnClickDown, then
 * OnPressed every frame until release or until it has been held for LongClickTime seconds, which
 * raises OnClickLongDown once. Release raises OnClickLongUp and then OnClickUp.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components
{
    public class ButtonEventCollector : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        [HideInInspector]
        public event Action OnClickDown = delegate() { };
        [HideInInspector]
        public event Action OnClickLongDown = delegate() { };
        [HideInInspector]
        public event Action OnClickLongUp = delegate() { };
        [HideInInspector]
        public event Action OnPressed = delegate() { };
        [HideInInspector]
        public event Action OnClickUp = delegate() { };

        [SerializeField]
        [Range(0.1f, 3f)]
        private float _longClickTime = 3f;

        public bool Pressed
        {
            get { return _isHeld; }
        }

        public float LongClickTime
        {
            get { return _longClickTime; }
            set { _longClickTime = value; }
        }

        private float _longClickTimer;
        private bool _pressed;
        /// <summary>
        /// Stays true for the whole press, unlike _pressed, which the long-click branch clears, so
        /// Pressed still reports a held button after a long click.
        /// </summary>
        private bool _isHeld;

        public void OnPointerUp(PointerEventData eventData)
        {
            _longClickTimer = 0;
            OnClickLongUp();
            _pressed = false;
            _isHeld = false;
            OnClickUp();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnClickDown();
            _pressed = true;
            _isHeld = true;
        }

        private void Update()
        {
            if (_pressed)
            {
                _longClickTimer += Time.deltaTime;
                OnPressed();
                if (_longClickTimer >= _longClickTime)
                {
                    OnClickLongDown();
                    _longClickTimer = 0;
                    _pressed = false;
                }
            }
        }
    }
}
