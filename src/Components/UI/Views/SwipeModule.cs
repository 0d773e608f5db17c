/*
 * Wraps a Swiper in a UI view: Initialize builds it with the view's DeadZone and forwards its
 * swipes through Swiped, and Update polls it each frame once it exists.
 */
using System;
using MarkLight.Views.UI;
using UnityEngine;

namespace Components.UI.Views
{
    public class SwipeModule : UIView
    {
        public event Action<Swiper.SwipeEventType> Swiped = (e) => { };
        public float DeadZone;

        private Swiper _swiper;

        public override void Initialize()
        {
            base.Initialize();
            _swiper = new Swiper()
            {
                DeadZone = DeadZone
            };

            _swiper.Swiped += (type) =>
            {
                Debug.Log("Swipe To " + type);
                Swiped(type);
            };
        }

        void Update()
        {
            if (_swiper != null)
                _swiper.Update();
        }
    }
}
