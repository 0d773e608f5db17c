/*
 * Swaps the background under the main camera whenever StoryMode reports a new location. Ids 0 and
 * 1 pick the first and second prefab, and any other id picks the third. The old background is
 * destroyed, the new one is spawned as a camera child, and its BackgroundSettings go to the
 * camera's Parallax.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Utils;
using Components.UI.Views;
using UnityEngine;

namespace Components
{
	public class BackgroundSwitcher : MonoBehaviour
	{
		[SerializeField]
		private GameObject _firstBackground;

		[SerializeField]
		private GameObject _secondBackground;

		[SerializeField]
		private GameObject _thirdBackground;

		private Camera _camera;
		private Parallax _parallax;

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed switcher
		/// from receiving location events.
		/// </summary>
		private void OnEnable(){
			StoryMode.OnLocationChanged += OnLocationChanged;
		}

		private void OnDisable(){
			StoryMode.OnLocationChanged -= OnLocationChanged;
		}

		void Start()
		{
			_camera = Camera.main;
			_parallax = (Parallax)_camera.GetComponent(typeof(Parallax));
		}

		void OnLocationChanged(int locationId){
			if (locationId == 0) {
				SwapLocation (_firstBackground);
			} else if (locationId == 1) {
				SwapLocation (_secondBackground);
			} else if (locationId == 2) {
				SwapLocation (_thirdBackground);
			} else {
				SwapLocation (_thirdBackground);
			}
		}

		public void SwapLocation(GameObject prefab)
		{
			var previous = _camera.GetComponentInChildren<BackgroundSwitcher>();
			if (previous != null && previous.transform.childCount != 0)
			{
				var obj = previous.transform.GetChild(0);
				if (obj != null)
				{
					Destroy(obj.gameObject);
				}
			}
			// worldPositionStays false applies the prefab's own local offset relative to the
			// camera.
			var instance = Instantiate(prefab, _camera.transform, worldPositionStays: false);
			_parallax.SetBackground (instance.GetComponent<BackgroundSettings>());
		}
	}
}
