/*
 * Base window that raises Opening and Opened around activating its GameObject, and Closing and
 * Closed around deactivating it; a call that matches the current state returns without raising
 * anything.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.UI.Windows
{
	public class UIWindow : UIBehaviour, IWindow
	{
		public event Action Opening = () => { };
		public event Action Opened = () => { };
		public event Action Closing = () => { };
		public event Action Closed = () => { };


		public virtual void Open()
		{
			if (gameObject.activeSelf)
			{
				return;
			}

			Opening();
			
			gameObject.SetActive(true);

			Opened();
		}

		public virtual void Close()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			Closing();

			gameObject.SetActive(false);

			Closed();
		}
	}
}
