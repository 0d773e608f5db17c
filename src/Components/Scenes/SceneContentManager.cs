/*
 * Swaps story levels in response to StoryMode's static events. Each handler destroys the current
 * level instance, instantiates a prefab from _scenes under this object and moves the player to
 * that prefab's SceneContent position. Loading and reloading also apply the prefab's SceneSettings
 * camera size and snap the CameraFollow camera onto the player. ReloadLevelWithPlayer also
 * replaces the Player with a fresh PlayerPrefab instance and retargets the camera. The other
 * handlers expect a Player already in the scene and a SceneContent on each prefab root.
 */
using Assets.Scripts.Components;
using UnityEngine;

namespace Components.Scenes
{
    public class SceneContentManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _scenes; //Scene content's prefabs which also store player's position

        [SerializeField]
        private GameObject _playerPrefab;

        private GameObject _currentSceneContent; //Current scene content

        private int _currentSceneIndex; //Current scene index into the array

        /// <summary>
        /// Scans the scene on every call and returns the first active instance, or null.
        /// </summary>
        public static SceneContentManager GetSceneContentManager()
        {
            return FindObjectOfType<SceneContentManager>();
        }

        public GameObject[] Scenes
        {
            get { return _scenes; }
        }

        public GameObject PlayerPrefab
        {
            get { return _playerPrefab; }
            set { _playerPrefab = value; }
        }

        void OnEnable()
        {
            // Each subscription is paired with one in OnDisable, so the static events never call a
            // disabled or destroyed manager.
            UI.Views.StoryMode.OnLevelLoad += LoadLevelById;
            UI.Views.StoryMode.OnLevelReload += ReloadLevel;
            UI.Views.StoryMode.OnNextLevelLoading += SwitchToNext;
            UI.Views.StoryMode.OnRestartLevel += ReloadLevelWithPlayer;
        }

        private void OnDisable()
        {
            UI.Views.StoryMode.OnLevelLoad -= LoadLevelById;
            UI.Views.StoryMode.OnNextLevelLoading -= SwitchToNext;
            UI.Views.StoryMode.OnLevelReload -= ReloadLevel;
            UI.Views.StoryMode.OnRestartLevel -= ReloadLevelWithPlayer;
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Walks _scenes in order. Once _currentSceneIndex reaches the length, further calls do
        /// nothing and the last level stays.
        /// </summary>
        public void SwitchToNext()
        {
            var scenesLength = _scenes != null ? _scenes.Length : 0;

            if (_scenes == null || scenesLength == 0)
            {
                Debug.LogWarning("Scene Prefabs not found");
                return;
            }

            if (_currentSceneIndex >= scenesLength)
            {
                return;
            }

            if (_currentSceneContent != null)
            {
                // Destroy takes effect at the end of the frame, so the old and new levels briefly
                // coexist.
                Destroy(_currentSceneContent);
            }

            _currentSceneContent = InstantiateLevel(_scenes[_currentSceneIndex]);

            _currentSceneIndex++;

            var player = FindObjectOfType<Player>();

            player.transform.position = _currentSceneContent.GetComponent<SceneContent>().PlayerPosition.position;
        }

        private GameObject InstantiateLevel(GameObject sceneContent)
        {
            return Instantiate(sceneContent, transform);
        }

        /// <summary>
        /// Loading level by his id (Index)
        /// </summary>
        private void LoadLevelById(int id)
        {
            if (_currentSceneContent != null)
            {
                Destroy(_currentSceneContent);
            }

            // id must be a valid index into _scenes. The counter follows it: loading id 3 makes
            // the next SwitchToNext load _scenes[4].
            _currentSceneContent = InstantiateLevel(_scenes[id]);

            _currentSceneIndex = id + 1;

            var player = FindObjectOfType<Player>();

            player.transform.position = _currentSceneContent.GetComponent<SceneContent>().PlayerPosition.position;
            
            var settings = _currentSceneContent.GetComponent<SceneSettings>();
            if (settings != null)
            {
                Camera.main.orthographicSize = settings.CameraSize;    
            }

            var cameraFollow = Camera.main.GetComponent<CameraFollow>();
            // Only x and y follow the player; the camera keeps its depth.
            var depth = cameraFollow.transform.position.z;
            cameraFollow.transform.position = new Vector3(
                player.transform.position.x,
                player.transform.position.y,
                depth);

            // Reads StoryMode.Current.Level, which must already be set when this event fires.
            UI.Views.StoryMode.ChangeLocation(UI.Views.StoryMode.Current.Level.LocationId);
        }

        /// <summary>
        /// Loading the level again by his id (Index)
        /// </summary>
        private void ReloadLevel(int id)
        {
            // Same as LoadLevelById, but neither _currentSceneIndex nor the location changes.
            if (_currentSceneContent != null)
            {
                Destroy(_currentSceneContent);
            }

            _currentSceneContent = InstantiateLevel(_scenes[id]);

            var player = FindObjectOfType<Player>();

            player.transform.position = _currentSceneContent.GetComponent<SceneContent>().PlayerPosition.position;
            
            var settings = _currentSceneContent.GetComponent<SceneSettings>();
            if (settings != null)
            {
                Camera.main.orthographicSize = settings.CameraSize;    
            }

            var cameraFollow = Camera.main.GetComponent<CameraFollow>();
            var depth = cameraFollow.transform.position.z;
            cameraFollow.transform.position = new Vector3(
                player.transform.position.x,
                player.transform.position.y,
                depth);
        }

        /// <summary>
        /// The camera target is cleared together with destroying the old Player, then set to the
        /// new instance once it is placed at the level start.
        /// </summary>
        private void ReloadLevelWithPlayer(int id)
        {
            if (_currentSceneContent != null)
            {
                Destroy(_currentSceneContent);
            }

            _currentSceneContent = InstantiateLevel(_scenes[id]);

            var cameraFollow = Camera.main.GetComponent<CameraFollow>();
            
            var settings = _currentSceneContent.GetComponent<SceneSettings>();
            if (settings != null)
            {
                Camera.main.orthographicSize = settings.CameraSize;    
            }

            var player = FindObjectOfType<Player>();
            
            if (player != null)
            {
                Destroy(player.gameObject);
                cameraFollow.Target = null;
            }

            // Created at the origin and then moved, so PlayerPrefab must be assigned.
            var playerAgain = Instantiate(PlayerPrefab, Vector3.zero, Quaternion.identity);

            playerAgain.transform.position = _currentSceneContent.GetComponent<SceneContent>().PlayerPosition.position;

            var depth = cameraFollow.transform.position.z;
            cameraFollow.transform.position = new Vector3(
                playerAgain.transform.position.x,
                playerAgain.transform.position.y,
                depth);

            cameraFollow.Target = playerAgain.transform;
        }
    }
}
