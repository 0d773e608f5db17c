/*
 * Enemy that kills the player after sustained contact. Touching the player for _killDelay seconds
 * fires the Kill trigger, plays HitFlesh and calls KillPlayer(true). Release marks it dead, moves
 * it to the Dead layer and fires Spirit. NotifyAfterDeathAnimation then destroys it or hands over
 * to the base release.
 */
using UnityEngine;

namespace Assets.Scripts.Components {
    public class Enemy : Actor {
        /// <summary>
        /// When false, collisions with the player are ignored and no kill can start.
        /// </summary>
        [SerializeField] private bool _hasCollision = true;
        /// <summary>
        /// Independent enemies are destroyed outright after the death animation instead of going
        /// through the base release.
        /// </summary>
        [SerializeField] private bool _isIndependent;

        [Range(0f, 2f)]
        [SerializeField] private float _killDelay = 0.5f;

        [SerializeField] private bool _isActive = true;
        private float _timer;
        private bool IsOnCollision;
        private bool _isTime;
        private GameObject _playerObject;

        private Actor _actor;
        private Animator _animator;
        private AudioController _audioController;

        public bool HasCollision {
            get { return _hasCollision; }
        }

        protected override void Awake() {
            _audioController = GetComponent<AudioController>();
            _rigidbody = GetComponent<Rigidbody2D>();
            _actor = GetComponent<Actor>();
            _animator = GetComponent<Animator>();
            // A zero speed marks a stationary enemy, which starts in the Idle animation.
            if (_speed == 0)
            {
                _animator.SetTrigger("Idle");
            }
        }
        
        public void OnCollisionEnter2D(Collision2D other) {
            if (!_hasCollision) { return; }
            if (IsDead) { return; }
            if (other.transform.CompareTag("Player")) {
                IsOnCollision = true;
                _playerObject = other.gameObject;
            }
        }

        public void OnCollisionExit2D(Collision2D other) {
            // An exit while collisions are off or the enemy is dead drops the stored player but
            // leaves the contact flag and timer as they are.
            if (!_hasCollision || IsDead||other==null) {
                _playerObject = null;
                return;
            }
            if (other.gameObject.CompareTag("Player")) {
                IsOnCollision = false;
                _playerObject = null;
                _timer = 0.0f;
            }
        }

        protected override void Update()
        {
            base.Update();
            // The timer runs only while touching the player and below the delay. With a delay of
            // 0.5, it reaches the delay after 0.5 seconds of frames, resets and arms _isTime for
            // the kill check.
            if (_timer < _killDelay&&IsOnCollision)
            {
                _timer += Time.deltaTime;
                _isTime = false;
                if (_timer >= _killDelay)
                {
                    _timer = 0.0f;
                        _isTime = true;
                }
            }
            if (IsOnCollision&&_isTime&&_playerObject!=null&& _isActive)
            {
                if (IsRight())
                {
                    _actor.Rotate(false);
                }

                var player  = _playerObject.GetComponent<Player>();
                if (!player.IsDead)
                {
                    _animator.SetTrigger("Kill");
                }
                _audioController.HitFlesh();
                player.KillPlayer(true);              
                // Clearing the flag allows one kill per contact; a new collision enter is needed
                // to start again.
                IsOnCollision = false;
            }
        }

        private bool IsRight()
        {
            return _actor.transform.rotation.y > 0.0f;
        }

        public void Stop() {
            StopActor();
        }

        public override void Release() {
            IsDead = true;
            gameObject.layer = LayerMask.NameToLayer("Dead");
            _animator.SetTrigger("Spirit");

            Stop();
        }
        
        public void NotifyAfterDeathAnimation() {
            if (_isIndependent) {
                Destroy(gameObject);
                return;
            }

            base.Release();
        }
    }
}
