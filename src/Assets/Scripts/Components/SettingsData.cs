/*
 * Obsolete asset holding music and effect volumes, limited in the Inspector to -80 through 0, and
 * a mute flag.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
	[System.Obsolete]
	public class SettingsData : ScriptableObject
	{
	    [Range(-80f, 0f)]
	    public float MusicVolume = 0f;

	    [Range(-80f, 0f)]
	    public float SfxVolume = 0f;

	    public bool IsMute = false;
	}
}
