/*
 * Does what Tree does when cut, minus the explosion and the Wood deposit. It hides both trunk
 * sprites and the collider, turns on chip particles, and activates the debris parts, each
 * destroyed after 5 to 9 seconds. When a consumer is given, the consumer overload also forwards
 * the serialized additive value.
 */
using System;
using Assets.Scripts.Utils.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Components.Trees
{
    [Obsolete("Refactoring")]
    public class TreeFlicker : MonoBehaviour
    {
        private SpriteRenderer _tree1;

        private SpriteRenderer _tree2;

        private BoxCollider2D _collider;

        private ParticleSystem _chips;

        public GameObject[] parts;

        [SerializeField]
        private float _additiveValue;

        private void Awake()
        {
            // Children named Chip Particles, tree_0 and tree_1 must exist, or these lookups throw.
            _chips = transform.FindChild("Chip Particles").GetComponent<ParticleSystem>();

            _tree1 = transform.FindChild("tree_0").GetComponent<SpriteRenderer>();

            _tree2 = transform.FindChild("tree_1").GetComponent<SpriteRenderer>();

            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            _chips.gameObject.SetActive(true);

            _tree1.enabled = false;

            _tree2.enabled = false;

            _collider.enabled = false;

            foreach (var part in parts)
            {
                part.SetActive(true);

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
