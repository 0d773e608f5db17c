/*
 * Keeps the camera on its Target's x and y at the camera's own depth. It moves in LateUpdate, once
 * per frame after the target has moved; with no Target the camera stays where it is.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class CameraFollow : MonoBehaviour
    {
        public Transform Target;

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }

            transform.position = new Vector3(Target.position.x, Target.position.y, transform.position.z);
        }
    }
}
