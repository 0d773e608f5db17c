/*
 * Obsolete restart dialog that works only through Animator triggers. Showup waits appearanceDelay
 * seconds in a coroutine and then fires Show; the restart button fires Hide and the quit button
 * fires Quit. Scene changes happen only in the public RestartScene and GoToHomeScene, which hand
 * off to SceneLoadUtility for the current scene and for index 0.
 */
using System.Collections;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    [System.Obsolete]
    public class RestartAlert : MonoBehaviour
    {
        [SerializeField]
        private float appearanceDelay = 0.1f;

        [SerializeField]
        private Text _mainText;

        [SerializeField]
        private Button _quitButton;

        [SerializeField]
        private Button _restartButton;

        private Animator _animator;

        public Text MainText
        {
            get { return _mainText; }
            set { _mainText = value; }
        }

        public Button QuitButton
        {
            get { return _quitButton; }
            set { _quitButton = value; }
        }

        public Button RestartButton
        {
            get { return _restartButton; }
            set { _restartButton = value; }
        }

        private void Awake()
        {
            // Fetched in Awake, so it exists before Start wires the buttons and before any trigger
            // is set.
            _animator = GetComponent<Animator>();
        }

        // Use this for initialization
        private void Start()
        {
            _quitButton.onClick.AddListener(QuitToMainScreen);
            _restartButton.onClick.AddListener(HandleRestartButton);
        }

        public void RestartScene()
        {
            SceneLoadUtility.LoadCurrentSceneViaSingle();
        }

        public void GoToHomeScene()
        {
            SceneLoadUtility.LoadAsSingle(0);
        }

        private void HandleRestartButton()
        {
            _animator.SetTrigger("Hide");
        }

        private IEnumerator ShowRestart(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            _animator.SetTrigger("Show");
        }

        public void QuitToMainScreen()
        {
            _animator.SetTrigger("Quit");
        }

        public void Showup()
        {
            StartCoroutine(ShowRestart(appearanceDelay));
        }
    }
}
