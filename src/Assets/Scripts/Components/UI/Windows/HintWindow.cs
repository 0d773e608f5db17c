/*
 * Clicking the hint resumes the Player found in the scene by clearing IsStopped, then destroys the
 * hint window.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.UI.Windows
{
	public class HintWindow : UIWindow, IPointerClickHandler
	{
		public override void Open()
		{
			gameObject.SetActive(true);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Object.FindObjectOfType<Player>().IsStopped = false;
			Object.Destroy(gameObject);
		}
	}
}
