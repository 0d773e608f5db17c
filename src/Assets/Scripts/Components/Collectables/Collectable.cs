/*
 * Marked obsolete. A pickup that, when a Player-tagged collider enters its trigger, plays its
 * clip, hides its sprite and destroys itself after one second.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components.Collectables
{
    [Obsolete("Delete in next version", false)]
    public class Collectable : MonoBehaviour
    {
        public enum Item
        {
            Timber = 0,
            Potion = 1
        }
        [SerializeField]
        private AudioClip _audioClip;

        [SerializeField]
        private Item _item;

        [SerializeField]
        private int _scoreApply = 1;

        private Player _player;
        private AudioSource _audioSource;
        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                if (_player == null)
                {
                    // The Player component is looked up only on the first entry and kept for later
                    // ones.
                    _player = (Player)other.GetComponent(typeof(Player));
                }


                // The clip is skipped while the source is still playing, so a quick second entry
                // does not stack the sound.
                if (!_audioSource.isPlaying && _audioClip != null)
                {
                    _audioSource.PlayOneShot(_audioClip);
                }
               
                if (_item == Item.Timber)
                {
                   
                }

                if (_item == Item.Potion)
                {
                    
                }
                _spriteRenderer.enabled = false;
                // The one-second delay gives the clip time to play before the object and its
                // AudioSource are removed.
                Destroy(gameObject, 1.0f);
            }
        }
    }
}
