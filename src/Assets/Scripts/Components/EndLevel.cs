/*
 * Ends the level when the player enters the trigger. Subscribers to the EndLevel event are
 * notified first, then StoryMode.FinishLevel runs.
 */
using NEvents;
using UnityEngine;
using Components;
using Components.UI.Views;

namespace Assets.Scripts.Components {
    public class EndLevel : MonoBehaviour {
        public void OnTriggerEnter2D(Collider2D other) {

            if (other.CompareTag("Player")) {
                EventHub.Current.Publish(EventTypes.EndLevel);
                StoryMode.FinishLevel();

            }
        }
    }
}
