/*
 * Optionally clamps a Rigidbody2D's velocity on each axis, where each Vector2 holds the minimum in
 * x and the maximum in y. Axes whose flag is off pass through unchanged. Being serializable, it
 * appears as an inspector field inside Actor.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    [System.Serializable]
    public class VelocityBounds
    {
        public Vector2 HorizontalVector
        {
            get { return _horizontalVector; }
            set { _horizontalVector = value; }
        }

        public Vector2 VerticalVector
        {
            get { return _verticalVector; }
            set { _verticalVector = value; }
        }

        public bool Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public bool X
        {
            get { return _x; }
            set { _x = value; }
        }

        [SerializeField] private Vector2 _horizontalVector;

        [SerializeField] private Vector2 _verticalVector;
   
        [SerializeField] private bool _y;

        [SerializeField] private bool _x;

        public void FixedUpdate(ref Rigidbody2D rigidbody)
        {
            // For example, with X on and HorizontalVector (-5, 5), a velocity of (8, 3) becomes
            // (5, 3).
            rigidbody.velocity = new Vector2(
                X ? Mathf.Clamp(rigidbody.velocity.x, HorizontalVector.x, HorizontalVector.y) : rigidbody.velocity.x,
                Y ? Mathf.Clamp(rigidbody.velocity.y, VerticalVector.x, VerticalVector.y) : rigidbody.velocity.y);
        }
    }
}
