/*
 * Drains a Slider, found under a child named Slider, from MaxValue toward zero at ExpireRate units
 * per second, and raises OnExpired when the value reaches zero. Start fills the bar, and Update
 * subtracts from it each frame unless the bar is expired or stopped. Expiry is detected through
 * the slider's value-changed listener, which is attached only while the component is enabled. The
 * Slider clamps its value to its range, so the value never goes negative and top-ups stop at
 * MaxValue, so 995 plus 20 gives 1000.
 */
using System;
using Assets.Scripts.Utils.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.UI.Sliders
{
    public class ExpiringBar : MonoBehaviour, IConsumer<float>
    {
        private Slider _slider;

        public event Action OnExpired = () => { };

        [SerializeField]
        private float _expireRate = 10;

        [SerializeField]
        private float _maxValue = 1000;

        public bool IsExpired { get; set; }

        public bool IsStoped { get; set; }

        public float ExpireRate
        {
            get { return _expireRate; }
            set { _expireRate = value; }
        }

        public float MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        private void OnEnable()
        {
            if (_slider == null)
            {
                _slider = transform.FindChild("Slider").GetComponent<Slider>();
            }

            _slider.onValueChanged.AddListener(OnValueChanged);
        }

        private void Awake()
        {
            if (_slider == null)
            {
                _slider = transform.FindChild("Slider").GetComponent<Slider>();
            }
        }

        private void Start()
        {
            IsExpired = false;

            IsStoped = false;

            _slider.maxValue = MaxValue;

            _slider.minValue = 0;

            _slider.value = _slider.maxValue;
        }

        private void Update()
        {
            if (IsExpired || IsStoped)
            {
                return;
            }

            // With rate 10 at 60 fps, about 0.17 is removed per frame, so a full 1000 lasts about
            // 100 seconds.
            _slider.value -= _expireRate * Time.deltaTime;
        }

        private void OnDisable()
        {
            _slider.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnValueChanged(float value)
        {
            // Refilling does not clear IsExpired, so draining resumes only if a caller resets it.
            if (value <= 0)
            {
                OnExpired();

                IsExpired = true;
            }
        }

        public void Add(float value)
        {
            _slider.value += value;
        }

        public void EventHandler(bool isStop)
        {
            IsStoped = isStop;
        }


        /// <summary>
        /// The null guard makes a top-up before any slider lookup do nothing.
        /// </summary>
        public void Accept(float t)
        {
            if (_slider != null)
            {
                _slider.value += t;
            }
        }
    }
}
