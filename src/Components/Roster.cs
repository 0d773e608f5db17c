/*
 * Applies the player skin whose ID is saved in PlayerPrefs under the SkinId key by putting the
 * matching RosterData controller on the Animator. This happens once in Start and again whenever
 * StoryMode raises OnPlayerSkinChanged while this component is enabled. GetDestructionPrefab reads
 * the same saved ID to return that skin's destruction-parts prefab. RosterEvents is a lazily
 * created, static event hub for selection strings.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Components
{
    public class Roster : MonoBehaviour
    {
        /// <summary>
        /// Not readonly, so reassigning it changes which PlayerPrefs key every method reads.
        /// </summary>
        public static string SkinId = "skin_id";

        [SerializeField]
        private RosterData[] _data;

        private int _selectedItem;

        private Animator _animator;

        /// <summary>
        /// One skin entry; its Id is compared exactly with the saved ID.
        /// </summary>
        [Serializable]
        public class RosterData
        {
            [SerializeField]
            private string _id;

            [SerializeField]
            private RuntimeAnimatorController _controller;

            [SerializeField]
            private GameObject _destructionPartsPrefab;

            private RosterData()
            {
                
            }

            public RosterData(string id,
                RuntimeAnimatorController controller,
                GameObject prefab)
            {
                _id = id;
                _controller = controller;
                _destructionPartsPrefab = prefab;
            }

            public string Id
            {
                get { return _id; }
                set { _id = value; }
            }

            public RuntimeAnimatorController Controller
            {
                get { return _controller; }
                set { _controller = value; }
            }

            public GameObject DestructionPartsPrefab
            {
                get { return _destructionPartsPrefab; }
                set { _destructionPartsPrefab = value; }
            }
        }

        /// <summary>
        /// Null when no ID is saved or no entry matches it.
        /// </summary>
        public GameObject GetDestructionPrefab()
        {
            var skinId = PlayerPrefs.GetString(SkinId, string.Empty);

            if (!string.IsNullOrEmpty(skinId))
            {
                var data = _data.ToList().Find(r => r.Id.Equals(skinId));
                return data != null ? data.DestructionPartsPrefab : null;
            }

            return null;
        }

        private void OnEnable()
        {
            UI.Views.StoryMode.OnPlayerSkinChanged += SetSkin;
        }

        private void OnDisable()
        {
            UI.Views.StoryMode.OnPlayerSkinChanged -= SetSkin;
        }

        void Awake()
        {
            // Awake runs before OnEnable and Start, so _animator is set before SetSkin can run.
            _animator = GetComponent<Animator>();
        }

        // Use this for initialization 
        void Start()
        {
            _selectedItem = 0;

            SetSkin();
        }

        private void SetSkin()
        {
            var skinId = PlayerPrefs.GetString(SkinId, string.Empty);
            // An empty or unmatched ID leaves the current controller, the prefab's default, in
            // place.
            if (!string.IsNullOrEmpty(skinId))
            {
                var data = _data.ToList().Find(e => e.Id.Equals(skinId));

                if (data != null)
                {
                    _animator.runtimeAnimatorController = data.Controller;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Indexes _data directly, so selectedItem must lie between 0 and _data.Length - 1.
        /// </summary>
        private void ApplyNewSkin(int selectedItem)
        {
            _animator.runtimeAnimatorController = _data[selectedItem].Controller;
        }
    }

    class RosterEvents
    {
        private static RosterEvents _instance;

        /// <summary>
        /// Starts with an empty handler, so FireEvent can invoke it with no subscribers and no null
        /// check.
        /// </summary>
        public event Action<string> Selected = s => { };

        private RosterEvents()
        {
        }

        public static RosterEvents Current
        {
            get { return _instance ?? (_instance = new RosterEvents()); }
        }

        /// <summary>
        /// Logs the number of attached handlers and then replaces them all with one empty handler.
        /// </summary>
        ~RosterEvents()
        {
            Debug.Log("[Roster Events] was disposed");
            var count = Selected.GetInvocationList().Length;
            Debug.Log("Subsribtions: " + count);
            Selected = s => { };
            Debug.Log("wipe subs: " + Selected.GetInvocationList().Length);
        }

        public void Subscribe(Action<string> handler)
        {
            Selected += handler;
        }

        public void FireEvent(string data)
        {
            Selected(data);
        }
    }
}
