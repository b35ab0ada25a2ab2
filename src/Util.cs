using System.Globalization;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared colours, number formats, weapon wear bands and naming, and small UI helpers.
/// </summary>
public static class Util
{
    // Button and text colours. RateDialog tells the buttons apart by exact colour equality, so
    // these values stay fixed.
    public static readonly Color COLOR_BUTTON_GREEN = new Color32(142, 222, 64, 255);
    public static readonly Color COLOR_BUTTON_RED = new Color32(235, 75, 75, 255);
    public static readonly Color COLOR_BUTTON_BLUE = new Color32(75, 166, 235, 255);
    public static readonly Color COLOR_RANK_BLUE = new Color32(94, 152, 217, 255);
    public static readonly Color COLOR_RANK_GOLD = new Color32(210, 177, 5, 255);
    public static readonly Color COLOR_TEXT_GREY = new Color32(150, 150, 150, 255);
    public static readonly Color COLOR_TEXT_PURPLE = new Color32(136, 71, 255, 255);
    public static readonly Color COLOR_TEXT_YELLOW = new Color32(255, 204, 0, 255);
    public static readonly Color COLOR_WHITE = Color.white;

    public const string DEFAULT_PLAYER_NAME = "Player";

    /// <summary>
    /// Groups thousands with a space, e.g. 12345 with "N0" gives "12 345".
    /// </summary>
    public static readonly NumberFormatInfo NUMBERIC_RU = new NumberFormatInfo { NumberGroupSeparator = " " };

    // Upper wear bound of each grade: up to 0.07 is grade 0, up to 0.15 grade 1, up to 0.38
    // grade 2, up to 0.45 grade 3, anything above grade 4 (the bands WeaponGenerator prices by).
    private static readonly float[] WEAR_BORDERS = { 0.07f, 0.15f, 0.38f, 0.45f, 1f };
    private static readonly string[] WEAR_SHORT = { "FN", "MW", "FT", "WW", "BS" };
    private static readonly string[] WEAR_FULL = { "Factory New", "Minimal Wear", "Field-Tested", "Well-Worn", "Battle-Scarred" };

    /// <summary>
    /// Position of I2's current language in its language list; data that holds one text per
    /// language (case, skin and challenge names) is indexed with it.
    /// </summary>
    public static int currLangIdx
    {
        get
        {
            return LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage);
        }
    }

    public static string GetFormattedMoney(double value, string format = "N2")
    {
        return "$" + value.ToString(format, CultureInfo.InvariantCulture);
    }

    public static string GetFormattedCoins(this int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The text takes the colour and the button the base sprite of that colour; a colour other
    /// than the green, red and blue button colours keeps the button's sprite.
    /// </summary>
    public static void SetButtonColor(Color color, TMP_Text text, Image imgButton)
    {
        text.color = color;
        if (color == COLOR_BUTTON_GREEN)
        {
            imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonGreen();
        }
        else if (color == COLOR_BUTTON_RED)
        {
            imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonRed();
        }
        else if (color == COLOR_BUTTON_BLUE)
        {
            imgButton.sprite = Singleton<ResourcesManager>.Instance.GetBaseButtonBlue();
        }
    }

    public static void SetButtonAlpha(float alpha, TMP_Text text, Image imgButton)
    {
        text.SetAlpha(alpha);
        imgButton.SetAlpha(alpha);
    }

    /// <summary>
    /// Sets the graphic's alpha and returns its new colour.
    /// </summary>
    public static Color SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
        return color;
    }

    /// <summary>
    /// Gives the scroll content the height its rows need and scrolls back to the top.
    /// </summary>
    public static void SetUIContentInScroll(ScrollRect scroll, RectTransform content, float height)
    {
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        scroll.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Compares exactly as WeaponGenerator does when it prices a wear, so both give the same grade.
    /// </summary>
    public static int GetWeaponWearIdx(float floatVal)
    {
        if (floatVal <= 0.07)
        {
            return 0;
        }
        else if (floatVal <= 0.15)
        {
            return 1;
        }
        else if (floatVal <= 0.38)
        {
            return 2;
        }
        else if (floatVal <= 0.45)
        {
            return 3;
        }
        return 4;
    }

    public static string GetWeaponWearShort(float floatVal)
    {
        return WEAR_SHORT[GetWeaponWearIdx(floatVal)];
    }

    public static float GetWeaponWearBorders(int wearIdx)
    {
        return WEAR_BORDERS[wearIdx];
    }

    public static string GetWeaponWearByIdxFull(int wearIdx)
    {
        return WEAR_FULL[wearIdx];
    }

    /// <summary>
    /// Shows the phase image when the item has a phase, else the skin's image. item may be null
    /// for a bare template.
    /// </summary>
    public static void SetWeaponImage(WeaponItem item, WeaponTemplate template, Image img)
    {
        if (item != null && item.phaseIdx >= 0)
        {
            img.sprite = Singleton<DatabaseManager>.Instance.GetWeaponSprite(template.phases.images[item.phaseIdx]);
        }
        else
        {
            img.sprite = Singleton<DatabaseManager>.Instance.GetWeaponSprite(template.image);
        }
        img.SetNativeSize();
    }

    /// <summary>
    /// Writes "[StatTrak | or Souvenir | ]Type" and "Skin[ | Phase]" on two lines, and shows the
    /// StatTrak icon, when given, only for StatTrak items. item may be null for a bare template.
    /// </summary>
    public static void SetWeaponNameAndIcon(WeaponItem item, WeaponTemplate template, TMP_Text text, Image imgStatrak)
    {
        string name = ItemTypeString.ToString((ItemType)template.weaponType) + "\n" + template.skinNames[currLangIdx];
        if (item != null && item.phaseIdx >= 0)
        {
            name += " | " + template.phases.phaseNames[item.phaseIdx];
        }

        bool statrak = item != null && item.statrak;
        if (statrak)
        {
            name = "StatTrak | " + name;
        }
        else if (item != null && item.souvenier)
        {
            name = "Souvenir | " + name;
        }
        text.text = name;

        if (imgStatrak != null)
        {
            imgStatrak.enabled = statrak;
        }
    }

    /// <summary>
    /// Name of a reward skin: isSouvenir marks the souvenir version where the skin has one (the
    /// reward's flag means StatTrak on the others), and wearIdx is the wear grade, written short or
    /// in full. Skins without wear get no grade.
    /// </summary>
    public static string GetWeaponNameByParams(WeaponTemplate template, bool isSouvenir, int wearIdx, bool shortWear = false)
    {
        string name = ItemTypeString.ToString((ItemType)template.weaponType) + " | " + template.skinNames[currLangIdx];
        if (isSouvenir && template.souvenier)
        {
            name = "Souvenir | " + name;
        }
        if (!(template.minWear < 0 && template.maxWear < 0))
        {
            name += " (" + (shortWear ? WEAR_SHORT[wearIdx] : WEAR_FULL[wearIdx]) + ")";
        }
        return name;
    }

    /// <summary>
    /// Code of the language I2 picked at start from the device's language, used as the default
    /// saved language.
    /// </summary>
    public static string GetSystemLanguage()
    {
        return LocalizationManager.CurrentLanguageCode;
    }

    /// <summary>
    /// Opens the game's page in the Android store.
    /// </summary>
    public static void OpenRateURL()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void LogDev(string message)
    {
        Debug.Log(message);
    }
}
