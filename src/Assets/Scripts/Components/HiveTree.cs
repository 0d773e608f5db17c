/*
 * Holds the hive in place until ReleaseHive makes its Rigidbody2D dynamic, letting gravity and
 * collisions move it.
 */
using UnityEngine;

namespace Assets.Scripts.Components {
    public class HiveTree : MonoBehaviour {
        public GameObject Hive;
        private Rigidbody2D _rigidbody;

        private void Awake() {
            _rigidbody = Hive.GetComponent<Rigidbody2D>();
        }

        public void ReleaseHive() {
            _rigidbody.isKinematic = false;
        }
    }
}
