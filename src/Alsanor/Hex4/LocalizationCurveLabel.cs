/*
 * Fills a CurveLabel with the localized text for label_key. Awake finds the LocalizationService on
 * the object tagged Services. Each enable sets a flag, and the next Update applies the text once.
 * Without that service or a CurveLabel, the flag stays set and nothing is applied.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Alsanor.Hex4 {
    public class LocalizationCurveLabel : MonoBehaviour
    {
        [HideInInspector]
        private ILocalizationService localizationService;
        private CurveLabel label;
        public string label_key; 
        private bool shouldRefresh;

        void Awake ()
        {
            GameObject go = GameObject.FindGameObjectWithTag ("Services");
            if (go != null) {
                this.localizationService = go.GetComponent<LocalizationService> ();
            }
            label = gameObject.GetComponent<CurveLabel>();
        }

        void OnEnable ()
        {
            this.shouldRefresh = true;
        }

        void Update ()
        {
            if (shouldRefresh && this.localizationService != null && label != null) {
                shouldRefresh = false;
                var text = this.localizationService.GetText(label_key);
                label.SetText( text );
            }
        }
    }
}
