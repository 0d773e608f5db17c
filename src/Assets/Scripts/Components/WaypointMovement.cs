/*
 * Patrols an actor through its waypoints in order, moving toward each one, turning on arrival and
 * looping back to the first.
 */
using Assets.Scripts.Utils.Annotations;
using UnityEngine;

namespace Assets.Scripts.Components {
    [RequireComponent(typeof(Actor))]
    public class WaypointMovement : MonoBehaviour {
        [SerializeField] private Transform[] _waypoints;

        [SerializeField] private bool _enablePatrol;
 
	    [ReadOnly]
	    [SerializeField] private int _current;
	    private Actor _actor;

		public void Awake() {
			_actor = GetComponent<Actor>();
		}

	    public void FixedUpdate() {
                // After the last waypoint is reached, the index runs past the array and the next
                // step resets it to 0. Turning patrol off also resets it.
                if (_enablePatrol && _current < _waypoints.Length) {
                    Patrol();
                } else {
                    _current = 0;
                }
	    }

        /// <summary>
        /// Past the last waypoint it points back at the first, where the next step turns; with no
        /// waypoints there is no direction.
        /// </summary>
        public Vector3 GetDirection()
        {
            if (_waypoints.Length == 0)
            {
                return Vector3.zero;
            }
            Vector3 destination = _waypoints[_current % _waypoints.Length].position;
            destination.y = transform.position.y;
            return destination - transform.position;
        }

		private void Patrol() {
			Vector3 destination = _waypoints[_current].position;
			destination.y = transform.position.y;
			Vector3 direction = destination - transform.position;
			// Arrival means within half a unit. With the waypoint at x 10 and the actor at x 9.7,
			// the gap is 0.3, so the index advances.
			if (direction.magnitude < .5f) {
				// настало время повернуться к следующей точке
				_current++;
				_actor.Rotate(direction.normalized.x < 0.0f);
			} else {
				// надо подойти к следующей точке
				_actor.Move(direction.normalized);
			}
		}
    }
}
