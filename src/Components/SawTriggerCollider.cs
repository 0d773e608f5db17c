/*
 * Keeps a saw's WaypointMovement off until a collider tagged Player enters its trigger. If
 * _enabledOnStart is set, Awake turns the movement on and triggers are ignored. Once on, the
 * movement is never turned off here, because the exit override is empty.
 */
using UnityEngine;

namespace Components
{
    [RequireComponent(typeof(BoxCollider2D))]
    [RequireComponent(typeof(WaypointMovement))]
    public sealed class SawTriggerCollider : TriggerCollider
    {
        [SerializeField]
        private bool _enabledOnStart;

        private WaypointMovement _waypointMovement;
        
        private void Awake()
        {
            _waypointMovement = GetComponent<WaypointMovement>();
            _waypointMovement.enabled = _enabledOnStart;
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            if (_enabledOnStart)
            {
                return;
            }

            var isPlayer = other.CompareTag("Player");

            if (isPlayer)
            {
                _waypointMovement.enabled = true;
            }
        }

        protected override void OnTriggerExit2D(Collider2D other)
        {
           
        }
    }
}
