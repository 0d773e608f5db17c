/*
 * Spawns pooled enemies at both screen edges. Every frame, two markers move to the vertical middle
 * of the camera's left and right edges. Each allowed side activates one enemy there and then stays
 * closed for a delay read from its SpawnIntensity at the player's progress between _from and _to.
 * Start fills the pool with _maxInstances inactive copies of each prefab, keyed by prefab name.
 * counter tracks active enemies against _maxInstancesOnScene, and enemies return through OnDelete,
 * where ReleaseFromScene undoes Spawn's changes.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class Spawner : MonoBehaviour
    {
        [SerializeField]
        private bool _enableSpawn;

        /// <summary>
        /// Copies per prefab, not a total.
        /// </summary>
        [SerializeField]
        private int _maxInstances = 20;

        [SerializeField]
        private int _maxInstancesOnScene = 5;

        [SerializeField]
        private bool _allowLeftSpawn;
        
        [SerializeField]
        private bool _allowRightSpawn;

        /// <summary>
        /// Seconds of game time before spawning may begin.
        /// </summary>
        [SerializeField]
        private float _spawnAfter;

        [SerializeField]
        private List<GameObject> prefabs;

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Transform _left;
        
        [SerializeField]
        private Transform _right;

        [SerializeField]
        private Transform _root;

        [SerializeField]
        private Vector2 offsetLeft;
        
        [SerializeField]
        private Vector2 offsetRigth;
        
        [SerializeField]
        private Transform _from;

        [SerializeField]
        private Transform _to;

        [SerializeField]
        private Vector2 _timeout;

        [SerializeField]
        private Player _player;

        [SerializeField]
        private SpawnIntensity _spawnLeftIntensity;
        
        [SerializeField]
        private SpawnIntensity _spawnRightIntensity;

        /// <summary>
        /// Shown in the Inspector but overwritten every frame; the same holds for _timeRight,
        /// _distance and _distanceLeft.
        /// </summary>
        [SerializeField]
        private float _timeLeft;
        
        [SerializeField]
        private float _timeRight;

        private IPool<string, Enemy> _pool;

        private void Awake()
        {
            if (_camera == null)
            {
                _camera = Camera.main;
            }
        }

        void Start()
        {
            _pool = new ObjectPool<string, Enemy>();

            SetSpawnPoints();
            InitializePool();
        }
        
        private int counter = 0;

        [SerializeField]
        private float _distanceLeft;
        
        [SerializeField]
        private float _distance;

        private float _timerPreSpawn;

        private bool _enableLeftSpawn = true;
        private bool _enableRightSpawn = true;

        // Update is called once per frame
        void Update()
        {
            _distance = (_to.position.x - _from.position.x);
            
            // Progress ratio of the player. With _from at x 0 and _to at 200, a player at 50 gives
            // 50 / 200 = 0.25.
            _distanceLeft = Mathf.Abs((_player.transform.position.x - _from.position.x)/(_to.position.x - _from.position.x));

            _timeLeft = _spawnLeftIntensity.GetTime( _distanceLeft );
            _timeRight = _spawnRightIntensity.GetTime( _distanceLeft );
            
            SetSpawnPoints();
            
            // Until the stored value exceeds _spawnAfter, Time.time is copied in and the frame
            // ends. After that it never changes, so spawning starts on the first frame after
            // _spawnAfter seconds.
            if (_timerPreSpawn <= _spawnAfter)
            {
                _timerPreSpawn = Time.time;
                
                return;
            }

            if (!_enableSpawn || counter >= _maxInstancesOnScene)
            {
                return;
            }
            // The side's flag stays false until its coroutine has finished waiting, so each side
            // spawns at most once per delay, and the delay is read when the spawn starts.
            if (_allowLeftSpawn && _enableLeftSpawn ) 
            {
                _enableLeftSpawn = false;
                
                Debug.Log("Left Spawn");
                
                StartCoroutine(Spawn(_timeLeft, false, _left, () => {
                     _enableLeftSpawn = true;
                 } ));
            }

            if (_allowRightSpawn && _enableRightSpawn)
            {
                _enableRightSpawn = false;
                
                Debug.Log("Right Spawn");
                
                StartCoroutine(Spawn(_timeRight, true, _right, () => {
                     _enableRightSpawn = true;
                 } ));
            }
        }

        /// <summary>
        /// camera.rect is the viewport rectangle; for a full-screen camera the points are viewport
        /// (0, 0.5) and (1, 0.5). They are then shifted by the offsets and set to z 0.
        /// </summary>
        private void SetSpawnPoints()
        {
            var camera = GetCamera();
           
            var xMin = camera.rect.xMin;
            var yMiddle = camera.rect.yMax / 2.0f;

            var leftPoint = camera.ViewportToWorldPoint(new Vector3(xMin, yMiddle));
            leftPoint.x += offsetLeft.x;
            leftPoint.y += offsetLeft.y;
            leftPoint.z = 0;
            
            _left.position = leftPoint;

            var xMax = camera.rect.xMax;

            var rightPoint = camera.ViewportToWorldPoint(new Vector3(xMax, yMiddle));
            rightPoint.x += offsetRigth.x;
            rightPoint.y += offsetRigth.y;
            rightPoint.z = 0;
            
            _right.position = rightPoint;
        }

        private Camera GetCamera()
        {
            return _camera != null ? _camera : Camera.main;
        }


        private void InitializePool()
        {
            foreach (var prefab in prefabs)
            {
                for (int i = 0; i < _maxInstances; i++)
                {
                    // Each copy goes under _root and is deactivated at once. Its OnDelete is wired
                    // to ReleaseFromScene, so every prefab must carry an Enemy.
                    var instance = Instantiate(prefab, _root);

                    if (instance != null)
                    {
                        instance.SetActive(false);

                        var enemy = instance.GetComponent<Enemy>();

                        enemy.OnDelete += ReleaseFromScene;
                        
                        var result = _pool.Add(prefab.name, enemy);
                        
                        if (!result)
                        {
                            Debug.Log("Cannot Add Instance");
                        }
                    }
                }
            }
        }
        private IEnumerator Spawn(float timeout, bool isRotate, Transform point, System.Action action)
        {
            // A random prefab name picks the pool key; prefabs sharing a name share one key.
            var key = prefabs[Random.Range(0, prefabs.Count)].name;
            
            var enemy = _pool.Get(key);

            enemy.transform.position = point.position;
            enemy.AllowDestroy = true;
            enemy.DestroyOffset = new Vector2(10,0);
            
            // A right-side enemy is turned 180 degrees about Y with its speed negated and watches
            // its left side; a left-side enemy only watches its right side.
            if (isRotate)
            {
                enemy.transform.rotation = Quaternion.Euler(0, -180f, 0);
                enemy.Speed = -enemy.Speed;
                enemy.CheckLeftSide = true;
            }
            else
            {
                enemy.CheckRightSide = true;
            }

            enemy.gameObject.SetActive(true);

            counter++;
            
            yield return new WaitForSeconds(timeout);

            action();
        }

        private void ReleaseFromScene(GameObject enemyObject)
        {
            // Reverses Spawn: identity rotation, positive speed, flags cleared, then deactivation
            // and one fewer in counter.
            enemyObject.transform.rotation = Quaternion.identity;

            var enemy = enemyObject.GetComponent<Enemy>();

            if (enemy.Speed < 0)
            {
                enemy.Speed = -enemy.Speed;
            }
            
            enemy.AllowDestroy = false;
            enemy.CheckLeftSide = false;
            enemy.CheckRightSide = false;
            enemyObject.SetActive(false);

            counter--;
        }
    }
}
