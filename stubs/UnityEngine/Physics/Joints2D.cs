// Stand-in for Unity's 2D joints (DistanceJoint2D, HingeJoint2D, JointMotor2D): they keep what is
// set on them; the plain physics here does not simulate them.
namespace UnityEngine
{
    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }

        public float maxMotorTorque { get; set; }
    }

    public abstract class AnchoredJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }

        public Vector2 connectedAnchor { get; set; }

        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;

        public bool autoConfigureDistance { get; set; } = true;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useMotor { get; set; }

        public JointMotor2D motor { get; set; }
    }
}
