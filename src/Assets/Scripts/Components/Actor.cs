/*
 * Drives a 2D physics character with a Rigidbody2D, which is fetched in Awake and needed from then
 * on. On each physics step it sets the horizontal velocity unless the actor is stopped,
 * remote-driven or last collided with a River-tagged object. It then probes for ground with a
 * circle overlap, runs any timed jump boost and clamps the velocity through VelocityBounds last.
 * BeginJump starts the boost, and the boost's first step performs the actual jump. When
 * AllowDestroy is set, Update raises OnDelete and marks the actor dead once it moves past the
 * camera's left or right edge by DestroyOffset.x.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Components
{
    public class Actor : MonoBehaviour
    {

        /// <summary>
        /// Multiplied by the fixed step, so the default 10 with a 0.02 s step gives a velocity of
        /// 0.2 units per second.
        /// </summary>
        [SerializeField] public float _speed = 10f;

        [SerializeField] private float _groundCheckRadius = 0.5f;

        [SerializeField] private float _jumpSpeed = 10f;

        [SerializeField] private float _jumpLongSpeed = 20f;

        [SerializeField] private LayerMask _ground;

        [SerializeField] private Transform _groundCheckTransform;

        [SerializeField] private bool _canJump;

        /// <summary>
        /// When set, FixedUpdate leaves horizontal velocity alone and only Move changes it.
        /// </summary>
        [SerializeField] private bool _allowRemoteHandling;

        public bool AllowDestroy;
        public Vector2 DestroyOffset;
        public bool CheckRightSide;
        public bool CheckLeftSide;

        private bool _isWall;
        private bool _isGrounded;
        protected Rigidbody2D _rigidbody;

        [SerializeField] private VelocityBounds _velocityBounds;
        /// <summary>
        /// The events start with empty handlers, so raising them never fails for lack of
        /// subscribers.
        /// </summary>
        public event Action<GameObject> OnDelete = (GameObject a) => { };
        public event Action OnDied = () => { };
        public event Action<bool> OnStopped = (bool a) => { };

        /// <summary>
        /// Upward acceleration in units per second squared, applied during the jump boost; time is
        /// the boost length in seconds.
        /// </summary>
        [SerializeField] private float jumpAcc = 10f;

        [SerializeField] private float time = 1f;

        private float timeCount = 0.0f;

        /// <summary>
        /// Reassigned on every collision enter, so it tracks only whether the most recent contact
        /// was tagged River.
        /// </summary>
        private bool _isRiver = false;

        private bool _allowWallJumping = false;

        private bool _isJumping = false;

        private bool _isDead;

        /// <summary>
        /// The setter raises OnDied whenever it is set to true, even if the actor was already dead.
        /// </summary>
        public bool IsDead
        {
            get
            {
                return _isDead;
            }
            set
            {
                _isDead = value;
                if (_isDead)
                {
                    OnDied();
                }
            }
        }

        [SerializeField] private bool _isStopped;

        /// <summary>
        /// OnStopped is raised on every assignment, even when the value does not change.
        /// </summary>
        public bool IsStopped
        {
            get
            {
                return _isStopped;
            }
            set
            {
                _isStopped = value;
                OnStopped(_isStopped);
            }
        }

        public bool IsGrounded
        {
            get
            {
                return _isGrounded;
            }
            private set
            {
                _isGrounded = value;
            }
        }

        public float Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }

        public bool AllowWallJumping
        {
            get
            {
                return _allowWallJumping;
            }
            set
            {
                _allowWallJumping = value;
            }
        }

        public float JumpSpeed
        {
            get
            {
                return _jumpSpeed;
            }
            set
            {
                _jumpSpeed = value;
            }
        }

        public bool IsWall
        {
            get
            {
                return _isWall;
            }
            set
            {
                _isWall = value;
            }
        }

        public bool CanJump
        {
            get
            {
                return _canJump;
            }
            set
            {
                _canJump = value;
            }
        }

        protected virtual void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        protected virtual void Start()
        {
            // Assigning false raises no OnDied.
            IsDead = false;
        }

        protected virtual void Update()
        {
            if (AllowDestroy)
            {
                CheckAndDismiss();
            }
        }

        protected virtual void FixedUpdate()
        {

            if (!IsStopped && !_allowRemoteHandling && !_isRiver)
            {
                _rigidbody.velocity = new Vector2(_speed * Time.fixedDeltaTime, _rigidbody.velocity.y);
            }

            var result = Physics2D.OverlapCircle(_groundCheckTransform.position, _groundCheckRadius, _ground);
            // OverlapCircle returns the first collider on the ground layers or null, so any
            // overlap counts as grounded.
            IsGrounded = result ? true : false;
            
            if (_isJumping)
            {
                AddVelocityToJump();
            }

            // Clamping runs after the jump boost, so the bounds also limit the boosted velocity.
            _velocityBounds.FixedUpdate(ref _rigidbody);
        }

        /// <summary>
        /// Replaces the vertical velocity rather than adding to it; it does nothing unless the
        /// actor can jump and is grounded.
        /// </summary>
        protected void Jump()
        {
            if (!_canJump || !IsGrounded)
            {
                return;
            }
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, _jumpSpeed);
        }

        private void WallJump()
        {
            // Requires the actor to be airborne while Jump requires ground, so at most one of the
            // two applies in a step.
            if (_allowWallJumping && !IsGrounded)
            {
                _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, _jumpSpeed);
            }
        }

        protected void LongJump()
        {
            if (!_canJump || !IsGrounded)
            {
                return;
            }
            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, _jumpLongSpeed);
        }

        /// <summary>
        /// Called from FixedUpdate, where Time.deltaTime equals the fixed step. With time 1,
        /// jumpAcc 10 and a 0.02 s step, the first step jumps, then about 50 steps add 0.2 each,
        /// roughly 10 units per second in total, before _isJumping clears.
        /// </summary>
        protected void AddVelocityToJump()
        {
            if (timeCount <= 0.0f)
            {
                Jump();
                WallJump();
            }

            if (timeCount <= time)
            {
                _rigidbody.velocity += Vector2.up * jumpAcc * Time.deltaTime; 
            }
            
            if (timeCount >= time)
            {
                _isJumping = false;
            }

            timeCount += Time.deltaTime;
        }

        protected virtual void OnCollisionEnter2D(Collision2D other)
        {
            // Any later collision with an untagged object clears the flag again.
            _isRiver = other.gameObject.CompareTag("River");
        }

        /// <summary>
        /// Raises OnStopped(true) before zeroing the velocity.
        /// </summary>
        protected void StopActor()
        {
            IsStopped = true;
            _rigidbody.velocity = Vector2.zero;
        }

        /// <summary>
        /// Raises OnDelete without marking the actor dead, unlike the off-screen check.
        /// </summary>
        public virtual void Release()
        {
            OnDelete(gameObject);
        }

        private void CheckAndDismiss()
        {
            // Viewport corners are converted to world space, and only their x values are used,
            // widened outward by DestroyOffset.x on both sides.
            Vector2 upperRightCorner = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));
            Vector2 leftBottomCorner = Camera.main.ViewportToWorldPoint(new Vector2(0, 0));
            if ((transform.position.x > upperRightCorner.x + DestroyOffset.x && CheckRightSide) ||
                (transform.position.x < leftBottomCorner.x - DestroyOffset.x && CheckLeftSide))
            {
                // Delete listeners run before OnDied listeners.
                OnDelete(gameObject);
                IsDead = true;
            }
        }

        public void Move(Vector3 direction)
        {
            if (!IsStopped && _allowRemoteHandling)
            {
                // direction.x scales the speed, so -1 moves left at full speed and 0.5 moves right
                // at half speed.
                _rigidbody.velocity = new Vector2(_speed * direction.x * Time.fixedDeltaTime, _rigidbody.velocity.y);
            }
        }

        public void Rotate(bool isRight)
        {
            // Facing right turns the object -180 degrees about Y, and facing left restores zero
            // rotation.
            transform.rotation = (isRight) ? Quaternion.Euler(0, -180, 0) : Quaternion.Euler(0, 0, 0);
        }

        public void BeginJump()
        {
            _isJumping = true;
            // Resetting the timer makes the next physics step attempt the ground or wall jump.
            timeCount = 0.0f;
        }

        public void EndJump()
        {
            // Ends the boost early, cutting the upward acceleration short.
            _isJumping = false;
            timeCount = 0.0f;
        }
    }
}
