/*
 * Holds the inspector-assigned Transform sets of one background prefab; BackgroundSwitcher hands
 * this component to Parallax when the prefab is spawned.
 */
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.Annotations;
using Components.UI.Views;
using UnityEngine;

namespace Components
{
    public class BackgroundSettings : MonoBehaviour
    {
        [SerializeField]
        private Transform[] _sets;

        public Transform[] Sets
        {
            get{ return _sets;}
            set{ _sets = value;}
        }
    }
}
