/*
 * When the Enemy on the same object dies, this waits a set delay, fires the Spirit animation
 * trigger and moves a spirit transform upward for a set lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Components;
using UnityEngine;

namespace Assets.Scripts.Components.Enemies {
    [RequireComponent(typeof(Enemy))]
    [RequireComponent(typeof(Animator))]
    public class BearDeath : MonoBehaviour {
        [SerializeField] private float _speed = 10;
        [SerializeField] private Transform _spirit;
        [SerializeField] private float _lifetime;
        [SerializeField] private float _delay;
        [SerializeField] private AnimationCurve _fadeRatio;

        private Animator _animator;
        private Enemy _enemy;

        private void Awake() {
            _animator = GetComponent<Animator>();
            _enemy = GetComponent<Enemy>();

            _enemy.OnDied += OnBearDied;
        }

        private void OnBearDied() {
            // The delay and lifetime are read at the moment of death, so inspector changes made
            // before then apply.
            StartCoroutine(FlySpirit(_delay, _lifetime));
        }

        /// <summary>
        /// Moves the spirit up by _speed units per second, one step per frame. With speed 10 and
        /// lifetime 2 it rises about 20 units, then the coroutine ends without resetting anything.
        /// </summary>
        private IEnumerator FlySpirit(float delay, float lifetime) {
            yield return new WaitForSeconds(delay);
            _animator.SetTrigger("Spirit");
            Debug.Log("Msg");
            float time = 0.0f;
            bool isSpirit = true;
            while (isSpirit) {
                _spirit.Translate(0.0f, _speed * Time.deltaTime, 0.0f);
                time += Time.deltaTime;
                if (time >= lifetime) {
                    isSpirit = false;
                }
                yield return null;
            }
        }
    }
}
