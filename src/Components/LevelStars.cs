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
            var c = PlayerPrefs.GetInt("TreesForLevel", 0);

            if (c >= _firstStar && c < _secondStar)
            {
                return 1;
            }

            if (c >=_secondStar && c<_thirdStar)
            {
                return 2;
            }

            if (c>=_thirdStar)
            {
                return 3;
            }

            return 0;
        }
    }
}
