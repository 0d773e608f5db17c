/*
 * Drives a hinged platform with the hinge motor while nothing touches it. FixedUpdate turns the
 * motor on once the tilt passes one degree, setting its direction from the rotation. It turns the
 * motor off again within one degree of level. The collision callbacks toggle _isFree, so while a
 * body touches the platform the motor is neither re-aimed nor switched on.
 */
using UnityEngine;

namespace Components.Obstacles
{
    public class SwingingPlatform : MonoBehaviour
    {
        [SerializeField]
        private GameObject _platform;

        [SerializeField]
        private GameObject _base;

        private HingeJoint2D _hinge;

        private bool _isFree = true;

        private void Awake()
        {
            if (_platform!=null&&_base!=null)
            {
                _hinge = _base.GetComponent<HingeJoint2D>();
                if (_hinge==null)
                {
                    Debug.LogWarning("Swing Platfom: Add HingeJoint2D to base component.");
                }
            }
            else 
            {
                Debug.LogWarning("Swing Platfom: Look at the component, refs not set.");
            }
        }

        private void FixedUpdate()
        {
            // eulerAngles.z runs from 0 to 360, so a slight tilt the other way reads just under 360.
            if (_platform.transform.rotation.eulerAngles.z>1&&
                _platform.transform.rotation.eulerAngles.z<359
                )
            {
                if (_isFree)
                {
                    _hinge.useMotor = true;

                    // A positive quaternion z gives a negative motor speed, and a negative z gives
                    // a positive one. The magnitude and torque come from the hinge's current
                    // motor, so they are set on the joint.
                    var sign = Mathf.Sign(_platform.transform.rotation.z);

                    if (sign >= 0f)
                    {
                        JointMotor2D m = new JointMotor2D
                        {
                            motorSpeed = -Mathf.Abs(_hinge.motor.motorSpeed),
                            maxMotorTorque = _hinge.motor.maxMotorTorque

                        };

                        _hinge.motor = m;
                    }
                    else
                    {
                        JointMotor2D m = new JointMotor2D
                        {
                            motorSpeed = Mathf.Abs(_hinge.motor.motorSpeed),
                            maxMotorTorque = _hinge.motor.maxMotorTorque
                        };

                        _hinge.motor = m;
                    }
                }
            }

            // This check runs even while something touches the platform, so reaching level always
            // stops the motor.
            if (_platform.transform.rotation.eulerAngles.z<1f||_platform.transform.rotation.eulerAngles.z>359f)
            {
                _hinge.useMotor = false;
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // A contact only keeps the motor from being re-aimed or turned on. A motor that is
            // already running keeps running.
            _isFree = false;
        }

        private void OnCollisionExit2D(Collision2D other)
        {
            _isFree = true;
        }
    }
}
