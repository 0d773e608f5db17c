/*
 * Breaks an object on Cut. Its own sprite and collider switch off, an optional chip particle
 * effect starts, and the listed pieces appear and are destroyed later.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Components.DestroyableItems {
    public class DestroyableItem : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;
        private BoxCollider2D _collider;
        private ParticleSystem _chips;

        public GameObject[] parts;

        private void Awake()
        {
            // The chip effect is optional. Without that child, _chips stays null and Cut skips it.
            if (transform.FindChild("Chip Particles"))
            {
                _chips = transform.FindChild("Chip Particles").GetComponent<ParticleSystem>();
            }
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            if (_chips) { _chips.gameObject.SetActive(true); }
            _spriteRenderer.enabled = false;
            _collider.enabled = false;

            foreach (GameObject part in parts)
            {
                part.SetActive(true);
                // Integer Random.Range excludes its maximum, so each piece lasts 5 to 9 whole
                // seconds.
                Destroy(part, Random.Range(5, 10));
            }
        }
    }
}
