/*
 * Switches off one piece of a breakable object: Cut hides its sprite and disables its collider, so
 * the piece neither shows nor blocks movement.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Components.DestroyableItems {
    public class DestroyablePart : MonoBehaviour
    {
        private SpriteRenderer _tree1;
        private SpriteRenderer _tree2;
        private SpriteRenderer _spriteRenderer;
        private BoxCollider2D _collider;
        private ParticleSystem _chips;

        public GameObject[] parts;

        /// <summary>
        /// Cut needs a SpriteRenderer and a BoxCollider2D on this same object.
        /// </summary>
        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            _spriteRenderer.enabled = false;
            _collider.enabled = false;
        }
    }
}
