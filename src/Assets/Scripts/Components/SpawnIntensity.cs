/*
 * Maps a difficulty factor onto a spawn interval, going linearly from Limit.y at factor 0 down to
 * Limit.x at factor 1.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    [Serializable]
    public class SpawnIntensity
    {
        [SerializeField]
        private Vector2 _limit;
        [SerializeField]
        private AnimationCurve _curve;

        public Vector2 Limit
        {
            get { return _limit; }
            set { _limit = value; }
        }

        public AnimationCurve Curve
        {
            get { return _curve; }
            set { _curve = value; }
        }

        public float GetTime(float factor)
        {
            factor = Mathf.Clamp01(factor);

            // Out-of-range factors are clamped first. Example: limit (2, 6) and factor 0.25 give 6
            // - 0.25 * 4 = 5.
            return _limit.y - factor * (_limit.y - _limit.x);
        }
    }
}
