/*
 * Marks where SceneContentManager places the player after instantiating this level prefab.
 */
using UnityEngine;

namespace Components.Scenes
{
    public class SceneContent : MonoBehaviour
    {
        [SerializeField]
        private Transform _playerPosition;

        public Transform PlayerPosition
        {
            get { return _playerPosition; }
            set { _playerPosition = value; }
        }
    } 
}
