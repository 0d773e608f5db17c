/*
 * Moves the object it is attached to with the WASD keys: A and D along x when _horizontalOnly is
 * set, and W and S along y when _verticalOnly is set. With both flags set all four keys work; with
 * neither, nothing moves.
 */
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public class WASDCameraControl : MonoBehaviour
    {
        [SerializeField]
        private bool _horizontalOnly;

        [SerializeField]
        private bool _verticalOnly;

        /// <summary>
        /// Units per second, scaled by Time.deltaTime so the speed does not depend on frame rate;
        /// holding opposite keys cancels out.
        /// </summary>
        [Range(0, 10)]
        [SerializeField]
        private float _speed = 10f;

        private void Update()
        {
            if (_horizontalOnly)
            {
                if (Input.GetKey(KeyCode.A))
                {
                    transform.position -= new Vector3(_speed * Time.deltaTime, 0, 0);
                }

                if (Input.GetKey(KeyCode.D))
                {
                    transform.position += new Vector3(_speed * Time.deltaTime, 0, 0);
                }

            }

            if (_verticalOnly)
            {
                if (Input.GetKey(KeyCode.W))
                {
                    transform.position += new Vector3(0, _speed * Time.deltaTime, 0);
                }

                if (Input.GetKey(KeyCode.S))
                {
                    transform.position -= new Vector3(0, _speed * Time.deltaTime, 0);
                }
            }
        }
    }
}
