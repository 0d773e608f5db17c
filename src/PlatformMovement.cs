/*
 * Moves a separate target object toward one waypoint, but only after a Player-tagged collider
 * enters this object's trigger. The touched flag is never cleared, so the target keeps moving on
 * every physics step until it is within 0.5 units of the waypoint.
 */
using UnityEngine;

public class PlatformMovement : MonoBehaviour
{
    [SerializeField]
    private Transform _waypoint;

    [SerializeField]
    private GameObject _target;

    [SerializeField]
    private float speed = 0.02f;

    private int _currentWaypointIndex;

    private bool _isTouched = false;

    private void FixedUpdate()
    {
        if (_isTouched)
        {
            Traverse();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.CompareTag("Player"))
        {
            _isTouched = true;
        }
    }

    private void Traverse()
    {
        if (_target == null)
        {
            return;
        }
        if (_waypoint == null)
        {
            return;
        }

        var waypoint = _waypoint.position;
        var toWaypoint = waypoint - _target.transform.position;
        if (toWaypoint.magnitude >= 0.5f)
        {
            // Each step covers speed times the fixed step, so the default 0.02 with a 0.02 s step
            // moves 0.0004 units.
            _target.transform.position += toWaypoint.normalized * speed * Time.fixedDeltaTime;
        }
    }
}
