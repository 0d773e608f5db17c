/*
 * Shows a hint window once. Awake creates a hidden copy of the hint prefab inside HintContainer
 * under the UIRoot-tagged object. The hint opens when the player enters this trigger or, with
 * ShowAfterLoading, when a scene finishes loading. Opening stops the player and destroys this
 * activator.
 */
using Assets.Scripts.Components.UI.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Components {
    public class HintActivator : MonoBehaviour {
        [SerializeField] private GameObject _hintPrefab;
        private GameObject _hintInstanse;
        private RectTransform _hintContainer;
        [SerializeField]
        private bool ShowAfterLoading;
        private bool _prepared;

        private void OnEnable()
        {
            // The scene-load handler is attached only in load mode, and the trigger path is then
            // ignored.
            if (ShowAfterLoading)
            {
                SceneManager.sceneLoaded += OnLevelLoaded;
            }
        }

        private void OnDisable()
        {
            if (ShowAfterLoading)
            {
                SceneManager.sceneLoaded -= OnLevelLoaded;
            }
        }

        private void Awake() {
            if (!_prepared) {
                Prepare();
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.CompareTag("Player")&&!ShowAfterLoading) {
                ActivateHint(other.GetComponent<Player>());
            }
        }

        private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
        {
            Debug.Log("LOAD SCEEN");
            // Prepare runs again only if Awake did not run it; _prepared keeps a single hint copy.
            if (!_prepared) { Prepare(); }
            Player player = Player.Instance;

            if (player != null)
            {
                ActivateHint(player);
            }
            else
            {
                Debug.LogWarning("Cannot show hint because player not found!");
            }
        }

        private void Prepare() {
            GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
            _hintContainer = uiRoot.transform.FindChild("HintContainer").GetComponent<RectTransform>();
            _hintInstanse = Instantiate(_hintPrefab, _hintContainer);
            // A zero anchored position puts the hint on the container's anchor point.
            _hintInstanse.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _hintInstanse.SetActive(false);
            _prepared = true;
        }

        private void ActivateHint(Player player) {
            if (player != null) 
                player.IsStopped = true;
            HintWindow hint = _hintInstanse.GetComponent<HintWindow>();
            hint.Open();
            // The hint copy lives under the container and stays. Destroying this object also runs
            // OnDisable, which removes the scene-load handler.
            Destroy(gameObject);
        }
    }
}
