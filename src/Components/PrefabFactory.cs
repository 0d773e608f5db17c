/*
 * Builds the endless arcade track. Start groups the prefabs by their Module difficulty. After
 * that, each frame in which the last joint is closer than _distance to the target, one piece is
 * drawn by weighted random from the weight set for the current score band and joined onto that
 * joint. Every placed module registers its spawn point by instance ID, and
 * FindClosestLeftPointToPlayer picks a respawn position from these. The score is broadcast through
 * ArcadeMode every frame. ClearModules empties the track so generation restarts at _startFrom.
 */
using Assets.Scripts.Utils;
using Components.Generators;
using Components.UI.Views;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Components
{
    public class PrefabFactory : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _prefabs;

        /// <summary>
        /// Look-ahead in world units: a piece is added while the horizontal gap between the last
        /// joint and the target is below this, at most one piece per frame.
        /// </summary>
        [SerializeField]
        private float _distance = 100;

        [SerializeField]
        private long _generatedBlocks;

        [SerializeField]
        private Transform _root;

        /// <summary>
        /// Weight sets ordered by score band; inside a set, entry 0 stands for difficulty 1, entry
        /// 1 for difficulty 2, and so on.
        /// </summary>
        [SerializeField]
        private Propability[] _propabilities;
        
        [SerializeField]
        private GameObject _playerPrefab;
        
        [SerializeField]
        private float _delta = 10f;

        /// <summary>
        /// Score at which the second weight set takes over, and the width of every later band.
        /// </summary>
        [SerializeField]
        private float _changeWeightsAfter = 100F;

        private Vector2 _screenRightSide;

        private float _offsetScreen = 10f;

        [SerializeField]
        private Transform _startFrom;

        private bool _need;

        private float _lastPrefabX;

        /// <summary>
        /// Right anchor of the last placed piece, where the next piece's left anchor is joined; it
        /// starts at _startFrom.
        /// </summary>
        private Vector3 _lastAnchor;

        [SerializeField]
        private Transform _target;

        private Dictionary<int, List<GameObject>> _sortedPrefabs;

        private Dictionary<int, Transform> _spawnPoints;

        public GameObject[] Prefabs
        {
            get { return _prefabs; }
            set { _prefabs = value; }
        }

        public Transform Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public GameObject PlayerPrefab
        {
            get { return _playerPrefab; }
        }

        private int _currentPropIndex;

        /// <summary>
        /// _spawnPoints must exist before Update calls Create, which registers into it. Prefabs
        /// that are null or have no Module are left out.
        /// </summary>
        void Start()
        {
            _lastAnchor = _startFrom.position;
            _spawnPoints = new Dictionary<int, Transform>();

            _sortedPrefabs = new Dictionary<int, List<GameObject>>();

            foreach (var prefab in Prefabs)
            {
                if (prefab == null)
                {
                    continue;
                }

                var module = prefab.GetComponent<Module>();

                if (module == null)
                {
                    continue;
                }

                if (!_sortedPrefabs.ContainsKey(module.Difficulty))
                {
                    _sortedPrefabs.Add(module.Difficulty, new List<GameObject>());
                }

                _sortedPrefabs[module.Difficulty].Add(prefab);
            }
        }

        void Update()
        {
            if (Target == null)
            {
                return;
            }

            _need = Mathf.Abs(_lastAnchor.x - _target.position.x) < _distance;

            var distance = GetDistance();

            if (_need)
            {
                var propIndex = GetPropabilityIndex(distance);
                
                // Choose returns a zero-based weight index, so adding 1 turns it into a difficulty
                // key. Every difficulty from 1 up to the number of weights therefore needs at
                // least one prefab here, or the lookup throws.
                var difficulty = Mathf.RoundToInt(Choose(_propabilities[propIndex].weights)) + 1;

                var count = _sortedPrefabs[difficulty].Count;

                var piece = Create(_sortedPrefabs[difficulty][Random.Range(0, count)]);
                
                if (piece != null)
                {
                    piece.transform.parent = _root;

                    _generatedBlocks++;
                }
            }
            
            // Sent every frame, whether or not a piece was placed.
            ArcadeMode.FireEvent(ArcadeMode.EventType.ScoreChanged, distance);
        }

        /// <summary>
        /// Moves forward at most one band per call and never back. With 100 as the threshold,
        /// scores below 100 give 0. The first call at 100 or more still returns 0 but raises the
        /// index to 1. Set 1 then holds until 200, set 2 until 300, and the result is clamped to
        /// the last set.
        /// </summary>
        private int GetPropabilityIndex(int distance)
        {
            if (distance >= _changeWeightsAfter && _currentPropIndex == 0)
            {
                return _currentPropIndex++;
            }

            if (distance >= (_changeWeightsAfter * (_currentPropIndex+1)) && _currentPropIndex != 0)
            {
                _currentPropIndex++;
            }

            return Mathf.Clamp(_currentPropIndex, 0, _propabilities.Length-1);
        }

        /// <summary>
        /// Places the new piece so that its left anchor lands on _lastAnchor. Example: the joint is
        /// at (0,0) and the centre lies 5 right of and 2 above the left anchor; then dX is 5, dY is
        /// 2 and the centre goes to (5,2). dX is always added, so the left anchor is taken to lie
        /// left of the centre.
        /// </summary>
        private GameObject Create(GameObject prefab)
        {
            var instance = Instantiate(prefab, Vector3.left, Quaternion.identity);

            if (instance == null)
            {
                Debug.LogWarning("Cannot Instantiate Prefab");
                return null;
            }

            var module = instance.GetComponent<Module>();

            if (module == null)
            {
                Debug.LogWarning("Cannot Find Module Script on Prefab");
                return null;
            }

            RegisterSpawnPoint(module);

            var position = _lastAnchor;

            var dX = Mathf.Abs(module.transform.position.x - module.Anchor.Left.position.x);
            var dY = Mathf.Abs(module.transform.position.y - module.Anchor.Left.position.y);

            position.x += dX;
            position.y += module.Anchor.Left.position.y < module.transform.position.y ? dY : -dY;

            module.transform.position = position;

            // Read after the move, so the next piece joins where this one really ends.
            _lastAnchor = module.Anchor.Right.position;

            return module.gameObject;
        }

        private GameObject Create(GameObject prefab, System.Action<GameObject> doAfter)
        {
            var go = Create(prefab);
            doAfter(go);
            return go;
        }

        private Vector3 GetRightScreenCoord()
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        }

        /// <summary>
        /// The target's x distance from _startFrom is divided by 50, rounded and kept at zero or
        /// above. For example, 130 units gives 2.6, which rounds to 3.
        /// </summary>
        private int GetDistance()
        {
            return Mathf.RoundToInt(Mathf.Clamp((Target.position.x - _startFrom.position.x) / 50, 0f, float.MaxValue));
        }

        /// <summary>
        /// Roulette pick: a point drawn in [0, total] has each weight subtracted until it falls
        /// inside one. Weights {1, 3} with a draw of 2.5 pass index 0, leaving 1.5, and return 1. A
        /// draw equal to the total, or all-zero weights, gives the last index.
        /// </summary>
        private float Choose(float[] probs)
        {
            float total = 0;
            foreach (var elem in probs)
            {
                total += elem;
            }

            var randomPoint = Random.value * total;
            
            for (var i = 0; i < probs.Length; i++)
            {
                if (randomPoint < probs[i])
                {
                    return i;
                }

                randomPoint -= probs[i];
            }

            return probs.Length - 1;
        }

        [System.Serializable]
        private struct Propability
        {
            [SerializeField]
            public float[] weights;
        }

        /// <summary>
        /// Register spawn points for different modules
        /// </summary>
        public void RegisterSpawnPoint(Module module)
        {
            // A module registered twice keeps its first entry and only logs.
            if (!_spawnPoints.ContainsKey(module.GetInstanceID()))
            {
                _spawnPoints.Add(module.GetInstanceID(), module.SpawnPoint);
            }
            else
            {
                Debug.LogWarning("Module already register spawn point");    
            }
        }

        /// <summary>
        /// Remove register spawn point
        /// </summary>
        /// <param name="module">Module instance</param>
        public void RemoveSpawnPoint(Module module)
        {
            if (_spawnPoints.ContainsKey(module.GetInstanceID()))
            {
                var result = _spawnPoints.Remove(module.GetInstanceID());
                Debug.Log(result ? "Module has removed" : "Module hasnt removed");
            }
            else
            {
                Debug.LogWarning("Module with current id not found");
            }
        }

        /// <summary>
        /// Find the left spawn points which closest to the target
        /// </summary>
        public Vector3 FindClosestLeftPointToPlayer()
        {
            Debug.Log("FIND CLOSEST POINT");
            Debug.Log("Target: " + Target.position.x);
            // Takes the spawn point with the greatest x that is still strictly left of the target.
            // If none qualifies, the scene object named MainSpawn is used, so it must exist at
            // that point.
            var closestSpawnPoint = _spawnPoints.Select(s => s.Value).Where(s => s.position.x < Target.position.x).OrderByDescending(s => s.position.x).ToList().FirstOrDefault();
            Debug.Log(closestSpawnPoint);
            return closestSpawnPoint != null ? closestSpawnPoint.position : GameObject.Find("MainSpawn").transform.position;
        }

        /// <summary>
        /// Delete all modules from the scene
        /// </summary>
        public void ClearModules()
        {
            Utils.TransformUtility.ClearChildren(_root);

            // Resetting the dictionary and the joint starts the next piece at _startFrom again;
            // _currentPropIndex keeps its band.
            _spawnPoints = new Dictionary<int, Transform>();

            _lastAnchor = _startFrom.position;
        }
    }
}
