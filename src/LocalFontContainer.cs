/*
 * Holds hk and default font assets per text style, plus the chosen language, stored in PlayerPrefs
 * under "language". Awake seeds the language on first run and then publishes the component as
 * Instance. The setter keeps only names that have a TextAsset under Configuration/ and stores
 * English otherwise.
 */
using UnityEngine;
using calmefen.Base;


public class LocalFontContainer : MonoBehaviour
{

    private const string LOCALIZATION_FILES_PATH = "Configuration/";
    public const string DEFAULT_LANG = "English";


    public UIFont hk_font_dynamic;
    public UIFont default_font_dynamic;
        
    public UIFont hk_font_big;
    public UIFont default_font_big;
    
    public UIFont hk_font_static;
    public UIFont default_font_static;
        
    public static LocalFontContainer Instance = null;
    
    public string language {
        get{ 
            // Reads English when nothing is stored yet.
            return PlayerPrefs.GetString ("language", DEFAULT_LANG); 
        }   
        set { 
            string lang = GetValidLanguage (value);
            PlayerPrefs.SetString ("language", lang);
            PlayerPrefs.Save();
        }
    }
        

    void Awake ()
    {        
        if(!PlayerPrefs.HasKey("language"))
        {
            // The system language enum name, such as Japanese, is kept only if
            // Configuration/Japanese exists in Resources.
            language = Application.systemLanguage.ToString();
        }
        Instance = this;
    }
    
    private string GetValidLanguage(string lang)
    {
        string path = LOCALIZATION_FILES_PATH + lang;
        var data = Resources.Load (path) as TextAsset;
        if (data == null) {
            return DEFAULT_LANG;
        }
        return lang;
    }
}
