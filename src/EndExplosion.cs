/*
 * Removes its object 0.3 seconds after its first frame update.
 */
using UnityEngine;

public class EndExplosion : MonoBehaviour
{
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        Destroy(gameObject, 0.3f);
    }
}
