/*
 * Keeps exactly one of two hint objects, English or Russian, active to match the UI language. It
 * starts from MarkLight's default language and follows later changes.
 */
using Utils;
using UnityEngine;

namespace Components {
    public class HintSwitcher : MonoBehaviour {
        [SerializeField] private GameObject _en;
        [SerializeField] private GameObject _ru;

        private void Awake()
        {
            // A ViewPresenter must exist in the scene when this object wakes.
            var viewPresenter = FindObjectOfType<MarkLight.ViewPresenter>();
            
            SwitchTo(viewPresenter.DefaultLanguage);
            Utils.L18N.LanguageChanged += SwitchTo;
        }

        private void OnDestroy()
        {

            // Unsubscribing stops language changes from calling a destroyed object.
            Utils.L18N.LanguageChanged -= SwitchTo;
        }

        /// <summary>
        /// Any language other than en or ru falls back to English.
        /// </summary>
        public void SwitchTo(string lang) {

            if (lang.Equals("en"))
            {
                SwitchToEnglish();
            }
            else if (lang.Equals("ru"))
            {
                SwitchToRussian();
            }
            else
            {
                SwitchToEnglish();
            }
        }

        private void SwitchToRussian() {
            _ru.SetActive(true);
            _en.SetActive(false);
        }

        private void SwitchToEnglish() {
            _ru.SetActive(false);
            _en.SetActive(true);
        }
    }
}
