/*
 * Per-level orthographic size that SceneContentManager copies to the main camera when the level
 * loads.
 */
using UnityEngine;

namespace Components
{
    public class SceneSettings : MonoBehaviour
    {
        [SerializeField]
        private float _cameraSize = 26.28896f;

        public float CameraSize
        {
            get { return _cameraSize; }
            set { _cameraSize = value; }
        }
    }
}
