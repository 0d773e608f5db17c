/*
 * Adds a Transform extension that destroys every child object and does nothing for a null
 * transform.
 */
using UnityEngine;

namespace Utils
{
    public static class TransformUtility
    {
        public static void ClearChildren(this Transform transform)
        {
            if(transform == null)
            {
                return;
            }

            // Destroy is deferred to the end of the frame, so childCount stays fixed during the
            // loop.
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                GameObject.Destroy(child.gameObject);
            }
        }  
    }
}
