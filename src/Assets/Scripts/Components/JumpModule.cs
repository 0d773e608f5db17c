/*
 * Holds jump settings for an Actor and its rigidbody. On each Update it clears isJumping once the
 * predicted height plus the current y reaches the target height. It also sets a new target and
 * zeroes vertical velocity when the actor is grounded and _jumpsLeft is nonzero.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    [System.Serializable]
    public class JumpModule
    {
        [SerializeField] private float _jumpHeight;

        [SerializeField] private float _jumpForce;

        [SerializeField] private float _doubleJumpForce;

        private float _jumpCount;

        private float _targetHeight;
        private int _jumpsLeft;
        private readonly Actor _actor;
        private Rigidbody2D _rigidbody;
        private bool isJumping;
        /// <summary>
        /// The actor and rigidbody come from the caller, and the serialized values keep their
        /// defaults until set.
        /// </summary>
        public JumpModule(Actor actor, Rigidbody2D rigidbody)
        {
            _actor = actor;
            _rigidbody = rigidbody;
            isJumping = false;
        }

        public float JumpHeight
        {
            get
            {
                return _jumpHeight;
            }
            set
            {
                _jumpHeight = value;
            }
        }

        public float JumpCount
        {
            get
            {
                return _jumpCount;
            }
            set
            {
                _jumpCount = value;
            }
        }

         public float DoubleJumpForce
        {
            get
            {
                return _doubleJumpForce;
            }
            set
            {
                _doubleJumpForce = value;
            }
        }

        public float JumpForce
        {
            get
            {
                return _jumpForce;
            }
            set
            {
                _jumpForce = value;
            }
        }

        /// <summary>
        /// Squares the current vertical velocity, so the sign of the velocity does not matter. For
        /// vy 4 and gravity -9.81: (0 - 16) / (2 * -9.81) = 0.815.
        /// </summary>
        public float ReachHeight()
        {
            float finalVelocity = 0f;
            float initialVelocity = _rigidbody.velocity.y;
            float gravity = Physics2D.gravity.y;
            return (Mathf.Pow(finalVelocity, 2f) - Mathf.Pow(initialVelocity, 2f)) / (2f * gravity);
        }

        public void Update()
        {
            // _targetHeight starts at 0 until the first grounded start sets it.
            if (ReachHeight() + _actor.transform.position.y >= _targetHeight)
            {
                isJumping = false;
            }
            
            if (_actor.IsGrounded && _jumpsLeft != 0)
            {
                isJumping = true;
                // For example, with y at 1 and JumpHeight 3 the target becomes 4.
                _targetHeight = JumpHeight + _actor.transform.position.y;
                // Keeps the horizontal velocity and drops the vertical part before Jump is called.
                _rigidbody.velocity = _rigidbody.velocity.x * Vector2.right;
                Jump();
                _jumpsLeft--;

            }
        }

        public  void DrawGizmos()
        {

        }

        public void Jump()
        {
        }
    }
}
