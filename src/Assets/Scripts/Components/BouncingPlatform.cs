/*
 * Throws a colliding body back with an impulse built from the collision's relative velocity. The x
 * part is negated, or zeroed when vertical only, and the result is scaled by bounciness times
 * scale times 1000.
 */
using Assets.Scripts.Utils.Annotations;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class BouncingPlatform : MonoBehaviour
    {
        public const int BaseScaleFactor = 1000;

        [SerializeField]
        private bool _verticalOnly;
        [ReadOnly]
        [SerializeField]
        private float _totalBouncingForce;
        [Range(0, 30)]
        [SerializeField]
        private float _bounciness = 1;
        [Range(1, 10)]
        [SerializeField]
        private int _scale = 1;

        [SerializeField]
        private bool _playerOnly = true;

        private void OnCollisionEnter2D(Collision2D other)
        {
            if (_playerOnly && !other.gameObject.CompareTag("Player"))
            {
                return;
            }

            // Example: relative velocity (2, -3), bounciness 1 and scale 2 give an impulse of
            // (-4000, -6000).
            other.rigidbody.AddForce((new Vector2(_verticalOnly ? 0 : -other.relativeVelocity.x, other.relativeVelocity.y)) * _bounciness*_scale*BaseScaleFactor, ForceMode2D.Impulse);
        }
    }
}
