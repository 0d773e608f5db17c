/*
 * On start, probes the network with a web request and, only if it finishes without error, builds a
 * GameAnalitycs from the Play Games sender, a new Session and PlayerPrefs storage, and calls Send.
 */
using System;
using System.Collections.Generic;
using Components.Analitycs;
using UnityEngine;
using System.Collections;

namespace Components.Analitycs
{
	public class GameAnalitycsHelper : MonoBehaviour
	{
		void Start(){
			StartCoroutine(CheckInternetConnection(isConnect => {
				if(!isConnect) {
					Debug.Log("No Connection");
					return;
				}
                    
				try{
					var game = new GameAnalitycs(new GooglePlayServiceAnalitycsProvider(),new Session(), new UnityLocalStorageProvider());
					game.Send();
				}
				catch(Exception e){
					Debug.LogWarning(e);
				}
				return;
			}));
		}

		private IEnumerator CheckInternetConnection(Action<bool> action){
			var www = new WWW("http://google.com");
			yield return www;
			if (www.error != null) {
				action (false);
			} else {
				action (true);
			}
		}
	}
}
