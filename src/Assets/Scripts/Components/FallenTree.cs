/*
 * Keeps the standing and fallen tree objects; SetFalling only moves the fallen one onto layer 12.
 */
using UnityEngine;

namespace Assets.Scripts.Components {
    public class FallenTree : MonoBehaviour
    {
        public GameObject staticTree;
        public GameObject fallenTree;

        public void SetFalling()
        {
            fallenTree.layer = 12;
        }
    }
}
