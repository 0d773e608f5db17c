/*
 * Exposes the left and right press-area Buttons assigned in the inspector, and its setters let
 * them be replaced at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.UI
{
    public class Controller : MonoBehaviour
    {
        [Header("Press Areas")]

        [SerializeField]
        private Button _leftPressArea;

        [SerializeField]
        private Button _rightPressArea;

        public Button LeftPressArea
        {
            get { return _leftPressArea; }
            set { _leftPressArea = value; }
        }

        public Button RightPressArea
        {
            get { return _rightPressArea; }
            set { _rightPressArea = value; }
        }
    }
}
