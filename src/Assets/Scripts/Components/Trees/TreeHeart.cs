/*
 * Handles cutting a tree that also carries two heart sprites. It hides the trunk, the hearts and
 * the collider, shows chips, enables the explosion object and spawns a copy at the tree, and
 * activates the debris parts. No Wood is deposited here; the consumer overload forwards the
 * serialized additive value instead.
 */
using System;
using Assets.Scripts.Utils.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Components.Trees
{
    [Obsolete("Refactoring")]
    public class TreeHeart : MonoBehaviour
    {
        private SpriteRenderer _tree1;

        private SpriteRenderer _tree2;

        private SpriteRenderer _heart1;

        private SpriteRenderer _heart2;

        private BoxCollider2D _collider;

        private ParticleSystem _chips;

        public GameObject[] parts;

        [SerializeField]
        private float _additiveValue;

        public GameObject explosion;

        private void Awake()
        {
            _chips = transform.FindChild("Chip Particles").GetComponent<ParticleSystem>();

            _tree1 = transform.FindChild("tree_0").GetComponent<SpriteRenderer>();

            _tree2 = transform.FindChild("tree_1").GetComponent<SpriteRenderer>();

            _heart1 = transform.FindChild("heart_1").GetComponent<SpriteRenderer>();

            _heart2 = transform.FindChild("heart_2").GetComponent<SpriteRenderer>();

            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            _chips.gameObject.SetActive(true);

            _tree1.enabled = false;

            _tree2.enabled = false;

            // Uses Unity's component truth test: the hearts are hidden only when both children had
            // a SpriteRenderer, and a missing one skips both.
            if (_heart1 && _heart2)
            {
                _heart1.enabled = false;

                _heart2.enabled = false;
            }
            _collider.enabled = false;

            explosion.SetActive(true);

            Instantiate(explosion, transform.position, Quaternion.identity);

            foreach (var part in parts)
            {
                part.SetActive(true);

                // With int arguments Range excludes the maximum, so each part lives 5 to 9 whole
                // seconds.
                Destroy(part, UnityEngine.Random.Range(5, 10));
            }
        }

        public void Cut(IConsumer<float> consumer)
        {
            Cut();

            if (consumer != null)
            {
                consumer.Accept(_additiveValue);
            }
        }
    }
}
