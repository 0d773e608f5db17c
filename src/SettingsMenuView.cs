/*
 * A MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class SettingsMenuView : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
