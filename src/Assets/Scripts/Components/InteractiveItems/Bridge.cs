/*
 * Marked obsolete. A bridge that Cut hides by turning off its sprite and collider, so bodies fall
 * through, while it shows the child named Bridge horizontal in its place.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components.InteractiveItems
{
    [Obsolete]
    public class Bridge : MonoBehaviour
    {
        private SpriteRenderer _bridge;
        private BoxCollider2D _collider;
        private GameObject _horizontalBridge;

        private void Awake()
        {
            _horizontalBridge = transform.FindChild("Bridge horizontal").gameObject;
            _bridge = GetComponent<SpriteRenderer>();
            _collider = GetComponent<BoxCollider2D>();
        }

        public void Cut()
        {
            _horizontalBridge.SetActive(true);
            _bridge.enabled = false;
            _collider.enabled = false;
        }
    }
}
