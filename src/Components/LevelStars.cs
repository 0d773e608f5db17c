/*
 * Turns the tree count stored in PlayerPrefs into a rating of 0 to 3 stars against three
 * serialized thresholds, answering StoryMode's OnStarsGathered while enabled.
 */
using Components.UI.Views;
using UnityEngine;

namespace Components
{
    public class LevelStars : MonoBehaviour
    {
        [SerializeField]
        private int _firstStar;

        [SerializeField]
        private int _secondStar;
        
        [SerializeField]
        private int _thirdStar;

        private void OnEnable()
        {
            StoryMode.OnStarsGathered += GetStarCount;
            PlayerPrefs.SetInt("TreesForLevel",0);
        }

        private void OnDisable()
        {
            StoryMode.OnStarsGathered -= GetStarCount;
        }

        public int GetStarCount()
        {
            var treeCount = PlayerPrefs.GetInt("TreesForLevel", 0);

            // With thresholds 5, 10 and 15, a count of 12 gives 2 stars and a count of 3 gives 0.
            // These ranges assume the thresholds ascend.
            if (treeCount >= _firstStar && treeCount < _secondStar)
            {
                return 1;
            }

            if (treeCount >=_secondStar && treeCount<_thirdStar)
            {
                return 2;
            }

            if (treeCount>=_thirdStar)
            {
                return 3;
            }

            return 0;
        }
    }
}
