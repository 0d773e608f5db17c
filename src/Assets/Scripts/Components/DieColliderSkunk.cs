/*
 * Trigger hazard like DieCollider, but it plays the AudioController's HitFlesh sound. It kills an
 * entering player and starts the fuse of an entering EnemyBounce.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components {
    [Obsolete("Refactoring")]
    public class DieColliderSkunk : MonoBehaviour {
        private AudioController _audioController;

        protected void Awake() {
            _audioController = GetComponent<AudioController>();
        }

        public void OnTriggerEnter2D(Collider2D other) {
            if (other.CompareTag("Player")) {
                _audioController.HitFlesh();
                Player player = other.gameObject.GetComponent<Player>();

                // This passes false, while Enemy passes true after its contact delay.
                player.KillPlayer(false);
            }
            if (other.CompareTag("EnemyBounce")) {
                _audioController.HitFlesh();
                EnemyBounce bouncer = other.gameObject.GetComponent<EnemyBounce>();

                bouncer.ExplosionStart();
            }
        }
    }
}
