/*
 * Trigger hazard that plays the AudioController's Saw sound. A player entering it is killed, and
 * an EnemyBounce entering it has its explosion fuse started.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components {
    [Obsolete("Refactoring")]
    public class DieCollider : MonoBehaviour {
        private AudioController _audioController;

        protected void Awake() {
            _audioController = GetComponent<AudioController>();
        }

        /// <summary>
        /// The two tag checks are independent. Each needs the matching component on the entering
        /// object and an AudioController on this one.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other) {
            if (other.CompareTag("Player")) {
                _audioController.Saw();
                Player player = other.gameObject.GetComponent<Player>();

                player.KillPlayer(false);
            }

            if (other.CompareTag("EnemyBounce")) {
                _audioController.Saw();
                EnemyBounce bouncer = other.gameObject.GetComponent<EnemyBounce>();

                bouncer.ExplosionStart();
            }
        }
    }
}
