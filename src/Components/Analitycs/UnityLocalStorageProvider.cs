/*
 * Implements IStorageProvider by passing every read and write straight to Unity's PlayerPrefs key
 * store, with one overload each for int, string and float; Fetch returns the given default when
 * the key is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Components;

namespace Components.Analitycs
{
	public class UnityLocalStorageProvider : IStorageProvider
	{
		public int Fetch(string id, int defaultValue){
			return PlayerPrefs.GetInt (id, defaultValue);
		}

		public string Fetch(string id, string defaultValue){
			return PlayerPrefs.GetString (id, defaultValue);
		}
		public float Fetch(string id, float defaultValue){
			return PlayerPrefs.GetFloat (id, defaultValue);
		}
			
		public void Store(string id, int value){
			PlayerPrefs.SetInt (id, value);
		}

		public void Store(string id, string value){
			PlayerPrefs.SetString (id, value);
		}
		public void Store(string id, float value){
			PlayerPrefs.SetFloat (id, value);
		}

		/// <summary>
		/// Calls f once per id, so a changing f can give each key its own value, and stores each
		/// result as a float.
		/// </summary>
		public void Flush(List<string>ids, Func<int> f){
			foreach(var item in ids)
			PlayerPrefs.SetFloat (item, f ());
		}
	}
}
