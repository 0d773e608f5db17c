/*
 * Maps two configurable keys, A and D by default, to press and release events that carry true for
 * the positive key and false for the negative one.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{ 
    [System.Serializable]
    public class DebugControls
    {
        [SerializeField]
        private KeyCode _positive = KeyCode.A;
        [SerializeField]
        private KeyCode _negative = KeyCode.D;

        public event System.Action<bool> OnPressed = delegate(bool a) {};
        public event System.Action<bool> OnReleased = delegate(bool a) {}; 
        
        public KeyCode Positive
        {
            get { return _positive; }
        }

        public KeyCode Negative
        {
            get { return _negative; }
        }


        /// <summary>
        /// GetKeyDown and GetKeyUp are true only in the frame the key changes, so the owner must
        /// call this every frame or presses are missed.
        /// </summary>
        public void HandleDebugKeys()
        {
            if (Input.GetKeyDown(Positive))
            {
                OnPressed(true);
            }

            if (Input.GetKeyUp(Positive))
            {
                OnReleased(true);
            }

            if (Input.GetKeyDown(Negative))
            {
                OnPressed(false);
            }
            if (Input.GetKeyUp(Negative))
            {
                OnReleased(false);
            }
        }
       
    }
}
