/*
 * Keeps a TextMeshProUGUI's text and font in step with the active language. Awake subscribes to
 * LocalizationManager.OnLocalizeEvent and runs the handler once, so text is set at once and again
 * on every language change; OnDestroy unsubscribes. The handler translates localizedKey, or clears
 * the text when the key is empty, then picks the Chinese, Russian or default font from
 * FontAssetsDatabase. The language code comes from PlayerData once it reports loaded, and from
 * LocalizationManager before that.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TmProFontSetter : MonoBehaviour
{
    /// <summary>
    /// Filled on first use by any accessor or by the handler, so callers can use text and color
    /// even before Awake has run.
    /// </summary>
    TextMeshProUGUI textMeshPRO;

    public TextMeshProUGUI TextMeshPro
    {
        get
        {
            if (textMeshPRO == null)
            {
                textMeshPRO = GetComponent<TextMeshProUGUI>();
            }

            return textMeshPRO;
        }
    }

    /// <summary>
    /// Not cached: every read does a fresh GetComponent lookup.
    /// </summary>
    public RectTransform rectTransform
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }


    public string text
    {
        get
        {
            if (textMeshPRO == null)
            {
                textMeshPRO = GetComponent<TextMeshProUGUI>();
            }

            return textMeshPRO.text;
        }
        set
        {
            if (textMeshPRO == null)
            {
                textMeshPRO = GetComponent<TextMeshProUGUI>();
            }

            textMeshPRO.text = value;
        }
    }
    public Color color
    {
        get
        {
            if (textMeshPRO == null)
            {
                textMeshPRO = GetComponent<TextMeshProUGUI>();
            }

            return textMeshPRO.color;
        }
        set
        {
            if (textMeshPRO == null)
            {
                textMeshPRO = GetComponent<TextMeshProUGUI>();
            }

            textMeshPRO.color = value;
        }
    }

    /// <summary>
    /// With the key left empty, every localize event clears the text, including text set from
    /// outside through the text property.
    /// </summary>
    public string localizedKey = string.Empty;

    void Awake()
    {
        LocalizationManager.OnLocalizeEvent += LocalizationManager_OnLocalizeEvent;
        LocalizationManager_OnLocalizeEvent();
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= LocalizationManager_OnLocalizeEvent;
    }

    void LocalizationManager_OnLocalizeEvent()
    {
        if (textMeshPRO == null)
        {
            textMeshPRO = GetComponent<TextMeshProUGUI>();
        }

        if (localizedKey != string.Empty)
        {
            text = LocalizationManager.GetTranslation(localizedKey);
        }
        else
        {
            text = string.Empty;
        }

        // Codes must match exactly: "zh" selects fontChineese, "ru" selects fontRussian, and any
        // other code, such as "en", gets fontDefault.
        if(Singleton<PlayerData>.Instance.IsLoaded)
        {
            if(Singleton<PlayerData>.Instance.Language.Value == "zh")
            {                            
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontChineese;
            } 
            else if (Singleton<PlayerData>.Instance.Language.Value == "ru")
            {                
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontRussian;
            }
            else
            {                
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontDefault;
            }
        }
        else
        {
            // PlayerData is not loaded yet, so the language falls back to the localization
            // system's current code.
            string currLang = LocalizationManager.CurrentLanguageCode;

            if (currLang == "zh")
            {                
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontChineese;
            }
            else if (currLang == "ru")
            {                
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontRussian;
            }
            else
            {                
                textMeshPRO.font = Singleton<FontAssetsDatabase>.Instance.fontDefault;
            }
        }
    }
}
