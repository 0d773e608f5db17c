/*
 * Bouncing enemy with a fuse. Player contact or a DieCollider starts it, unfreezing its body,
 * setting bounciness to 1 and firing the Timer trigger. After _timeLeft seconds it fires Explosion
 * once. ExplosionSetActive and DestroyObject play the Die sound, show the explosion object, shake
 * the main camera and remove the enemy.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components {
    [Obsolete("Refactoring")]
    public class EnemyBounce : Actor {
        [SerializeField] private GameObject _explosion;
        private AudioController _audioController;
        private bool _hasCollision;
        [SerializeField] private Camera _camera;
        private bool _isExplosion;

        [SerializeField] private float _timeLeft = 3.0f;

        protected override void Awake()
        {
            base.Awake();
            _audioController = GetComponent<AudioController>();
        }

        private void Start()
        {
            // The main camera replaces any camera set in the inspector, and DestroyObject needs a
            // CameraShake on it.
            _camera = Camera.main;
        }

        private void Update() {
            // _isExplosion makes the Explosion trigger fire only once. Later ExplosionStart calls
            // do not reset the countdown.
            if (_hasCollision && !_isExplosion) {
                _timeLeft -= Time.deltaTime;
                if (_timeLeft < 0.0f) {
					ExplosionAnimationStart();
                }
            }
        }

        public void OnCollisionEnter2D(Collision2D other) {
            if (other.transform.CompareTag("Player")) {
                ExplosionStart();
            }
        }

        public void ExplosionStart()
        {
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            gameObject.GetComponent<BouncingEnemyControll>().SetBounciness(1f);
            _hasCollision = true;
            GetComponent<Animator>().SetTrigger("Timer");
        }

		private void ExplosionAnimationStart() {
			_isExplosion = true;
		    GetComponent<Animator>().SetTrigger("Explosion");
		}

        public void ExplosionSetActive()
        {
            _audioController.Die();
            _explosion.SetActive(true);
        }

        public void DestroyObject()
        {
            _camera.GetComponent<CameraShake>().ShakeCamera();
            Destroy(gameObject, 0.5f);

        }
    }
}
