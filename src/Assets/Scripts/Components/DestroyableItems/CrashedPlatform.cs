/*
 * Marked obsolete; holds an inspector-assigned array of platform part objects.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components.DestroyableItems
{
    [Obsolete]
    public class CrashedPlatform : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] parts;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Crushed()
        {
           
        }
    }
}
