/*
 * Obsolete scene-selection entry that shows or hides its marker child; SceneIndex is a plain
 * public value for callers.
 */
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts.Components
{
	[System.Obsolete]
	public class Selector : MonoBehaviour
	{
	    private GameObject _marker = null;

	    public int SceneIndex;

	    void Awake()
	    {
	        // Needs a direct child named _marker, or reading gameObject from the missing result
	        // throws.
	        _marker = transform.FindChild("_marker").gameObject;
	    }


	    public void Activate(bool isActive)
	    {
	        _marker.SetActive(isActive);
        }
	}
}
