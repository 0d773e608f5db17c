/*
 * Sends a batch of event counts to Google Play Games, adding each dictionary value to the event
 * whose id is its key. It answers whether the batch went out.
 */
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayEvents = GooglePlayGames.BasicApi.Events;


namespace Components.Analitycs
{
	public class GooglePlayServiceAnalitycsProvider : IAnalitycsProvider
	{
		public bool SendAnalitycs(Dictionary<string,int> eventsValues)
		{
			if (eventsValues == null || eventsValues.Count == 0) {
				Debug.Log ("[GameAnalitycs]: Nothing to send");
				return false;
			}
			// Nothing is sent while the player is not signed in.
			if (!PlayGamesPlatform.Instance.IsAuthenticated ()) {
				Debug.Log ("[GameAnalitycs]: Play Platform not init");
				return false;
			}
			foreach (var item in eventsValues)
				PlayGamesPlatform.Instance.Events.IncrementEvent (item.Key, (uint)item.Value);
			return true;
		}
	}
}
