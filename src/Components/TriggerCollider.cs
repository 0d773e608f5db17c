/*
 * Base class that forces subclasses to implement both the 2D trigger enter and exit callbacks.
 */
using UnityEngine;

namespace Components
{
    public abstract class TriggerCollider : MonoBehaviour
    {
        protected abstract void OnTriggerEnter2D(Collider2D other);

        protected abstract void OnTriggerExit2D(Collider2D other);
    }
}
