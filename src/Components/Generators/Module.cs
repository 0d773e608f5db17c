/*
 * Generated level piece. On Start it finds its Anchor edges and optional SpawnPoint among its
 * children. Every 5 real-time seconds it checks whether it lies far enough left of the camera
 * view; if so, it asks the PrefabFactory to drop it, disables itself and is destroyed. Anchor
 * gives its edges as XY-plane points for joining modules.
 */
using System.Collections;
using UnityEngine;

namespace Components.Generators
{
    public class Module : MonoBehaviour
    {
        [SerializeField] private Anchor _anchor;
        [SerializeField] private Transform _spawnPoint;
        /// <summary>
        /// Serialized but hidden from the inspector, so it is only changed through Difficulty.
        /// </summary>
        [SerializeField, HideInInspector] private int _difficulty = 1;
        [SerializeField] private float _destroyOffset = 200.0f;
        private PrefabFactory _prefabFactory;

        public int Difficulty {
            get { return _difficulty; }
            set { _difficulty = value; }
        }

        public Anchor Anchor {
            get { return _anchor; }
            set { _anchor = value; }
        }

        public float DestroyOffset {
            get { return _destroyOffset; }
            set { _destroyOffset = value; }
        }

        public Transform SpawnPoint {
            get { return _spawnPoint; }
            set { _spawnPoint = value; }
        }

        public bool HasSpawnPoint {
            get { return _spawnPoint != null; }
        }

        private void Start() {
			// Values found here replace the serialized ones. The module needs an Anchor child
			// holding Left and Right, while a missing SpawnPoint leaves HasSpawnPoint false.
			Transform anchor = transform.FindChild("Anchor");
			Transform left = anchor.FindChild("Left");
			Transform right = anchor.FindChild("Right");
            Anchor = new Anchor(left, right);
			_spawnPoint = transform.FindChild("SpawnPoint");
            _prefabFactory = FindObjectOfType<PrefabFactory>();
            StartCoroutine(DeleteIfBehindCamera(5.0f));
        }

        // removes module if camera can't see it anymore
        private IEnumerator DeleteIfBehindCamera(float delay = 10f) {
            while (enabled) {
                // Realtime waiting keeps the check running even when the time scale is zero.
                yield return new WaitForSecondsRealtime(delay);
                Vector3 leftScreenSide = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));

                // With DestroyOffset 200 and the left screen edge at x 0, the module goes once its
                // right anchor is at x -200 or less.
                if (Anchor.Right.position.x <= leftScreenSide.x - DestroyOffset) {
                    if (_prefabFactory != null) {
                        _prefabFactory.RemoveSpawnPoint(this);
                    }
                    else {
                        Debug.Log("Prefab factory not found");
                    }
                    enabled = false;
                    Destroy(gameObject);
                }
            }
        }
    }

    [System.Serializable]
    public struct Anchor
    {
        /// <summary>
        /// Scaling by (1, 1, 0) drops z. For example, Left at (3, 2, 5) combined with (1, 1, 7)
        /// gives (4, 3, 0).
        /// </summary>
        private static readonly Vector3 XyPlane = new Vector3(1.0f, 1.0f, 0.0f);
        public Transform Left;
        public Transform Right;

        public Anchor(Transform left, Transform right)
        {
            Left = left;
            Right = right;
        }


        public Vector3 CombineLeftWith(Vector3 v)
        {
            return Vector3.Scale(Left.position, XyPlane) + Vector3.Scale(v, XyPlane);
        }

        public Vector3 CombineRightWith(Vector3 v)
        {
            return Vector3.Scale(Right.position, XyPlane) + Vector3.Scale(v, XyPlane);
        }
    }
}
