/*
 * Moves the target toward each waypoint in turn at a fixed speed per physics step. It advances to
 * the next waypoint once within 0.5 units, and starts over from the first waypoint after the last.
 */
using System;
using UnityEngine;

namespace Components
{
    [Obsolete("Refactor")]
	public class WaypointMovement : MonoBehaviour
	{
        [SerializeField]
	    private Transform[] _waypoints;
        [SerializeField]
	    private GameObject _target;
        [SerializeField]
        private float speed = 0.02f;
        
		private int _currentWaypointIndex;
	    
		
		void FixedUpdate()
		{
		    if (_currentWaypointIndex < _waypoints.Length)
		    {
		        Traverse();
		    }
		    else
		    {
		        _currentWaypointIndex = 0;
		    }
		}

        private void Traverse()
        {
            // A missing waypoint stops movement at that point, since the index does not advance
            // past it.
            if (!_waypoints[_currentWaypointIndex])
            {
                return;
            }
            var waypointPosition = _waypoints[_currentWaypointIndex].position;
            var direction = waypointPosition - _target.transform.position;

            if (direction.magnitude < 0.5f)
            {
                _currentWaypointIndex++;
            }
            else
            {
                _target.transform.position = _target.transform.position + direction.normalized * speed * Time.fixedDeltaTime;
            }
        }
	}
}
