/*
 * Empty abstract base from which ClimbActorModule and DashActorComponent derive.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public abstract class DefaultActorComponent : MonoBehaviour
    {
       
    }
}
