/*
 * Switches between English and Japanese artwork at Start. Only a language value of exactly "jp"
 * selects Japanese; any other value, or no LocalFontContainer instance, selects English. It
 * toggles the two assigned objects and, when sprite_key is set, points the UISprite at sprite_key
 * plus a _jp or _en suffix.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4 {
    public class LocalizationSprite : MonoBehaviour
    {
        public string sprite_key; 
        public GameObject sprite_en;
        public GameObject sprite_jp; 

        void Start()
        {
            var language = LocalFontContainer.Instance == null ? String.Empty : LocalFontContainer.Instance.language;
            var isJapan = language == "jp";
            if (sprite_en != null) {
                sprite_en.SetActive (!isJapan);
            }
            if (sprite_jp != null) {
                sprite_jp.SetActive (isJapan);
            }
            if (!String.IsNullOrEmpty (sprite_key)) {
                UISprite sprite = GetComponent<UISprite>();
                if (sprite != null) {
                    sprite.spriteName = sprite_key + (isJapan ? "_jp": "_en");
                }
            }
        }
    }
}
