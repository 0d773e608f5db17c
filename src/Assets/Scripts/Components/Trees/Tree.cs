/*
 * Breaks a tree apart when it is cut. It hides both trunk sprites and the collider, shows chip
 * particles, enables the explosion object and spawns a copy of it, credits one Wood to the
 * currency wallet, and activates the debris parts. Each part is destroyed after a random whole
 * number of seconds from 5 to 9, because the int overload of Range excludes its maximum. The
 * consumer overload then hands the serialized additive value on.
 */
using System;
using Assets.Scripts.Utils.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Components.Trees
{
    [Obsolete("Refactoring")]
    public class Tree : MonoBehaviour
    {
        private SpriteRenderer _tree1;

        private SpriteRenderer _tree2;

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

            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            _chips.gameObject.SetActive(true);

            _tree1.enabled = false;

            _tree2.enabled = false;

            _collider.enabled = false;

            explosion.SetActive(true);

            Data.CurrencyWallet.GetCurrencyWallet(Data.CurrencyType.Wood).Deposit(1);

            Instantiate(explosion, transform.position, Quaternion.identity);

            foreach (var part in parts)
            {
                part.SetActive(true);

                Destroy(part, UnityEngine.Random.Range(5, 10));
            }
        }

        /// <summary>
        /// A null consumer still gets the full cut, just without the additive value.
        /// </summary>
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
