/*
 * Marked obsolete. On first contact with an Enemy-tagged body that has an Enemy component, it
 * stops that enemy and plays the Collapse animation; OnAnimationEnds then releases the enemy, if
 * one was caught, and destroys the trap.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    [Obsolete]
    public class BearTrap : MonoBehaviour
    {
        private Enemy _enemy;
        private bool _hasCaptured;
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void OnCollisionEnter2D(Collision2D other)
        {
            if (other.gameObject.CompareTag("Enemy")&& !_hasCaptured)
            {
                var enemy = other.gameObject.GetComponent<Enemy>();
                if (enemy != null)
                {
                    _enemy = enemy;
                    _enemy.Stop();
                    // Only a capture with an Enemy component sets this, so a tagged body without
                    // one still triggers the animation but leaves the trap open.
                    _hasCaptured = true;
                }
                _animator.SetTrigger("Collapse");
            }
        }

        public void OnAnimationEnds()
        {
            if (_enemy != null)
            {
                _enemy.Release();
            }
            Destroy(gameObject);
        }
    }
}
