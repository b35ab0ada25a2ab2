/*
 * Singleton holding the default, Russian and Chinese TextMeshPro fonts. It overrides
 * IsDontDestroyOnLoad to return true; TmProFontSetter chooses among these fonts by language code.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;

public class FontAssetsDatabase : Singleton<FontAssetsDatabase>
{
    protected override bool IsDontDestroyOnLoad
    {
        get
        {
            return true;
        }
    }

    public TMP_FontAsset fontDefault;
    public TMP_FontAsset fontRussian;
    public TMP_FontAsset fontChineese;
}
