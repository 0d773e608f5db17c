// Stand-in for Unity's UnityEngine.UI parts the scripts use: Text (a type only), Button (a click on
// an active, enabled one invokes onClick) and Slider (its value kept within its range, changes
// reported to onValueChanged).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive())
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : UIBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                this.value = _value;
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        /// <summary>Clamped to the range; a change is reported to onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (clamped != _value)
                {
                    _value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}
