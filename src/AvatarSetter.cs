/*
 * Draws an AvatarData onto six UI Image layers, loading part sprites by index from
 * ResourcesManager and tinting them from AvatarData's colour tables. Init and InitPlayer store the
 * data and draw every layer, differing only in the background colour: white for others, the yellow
 * text colour for the player. The Update methods redraw a single part after the stored data has
 * changed, so Init or InitPlayer must run before any of them.
 */
using UnityEngine;
using Coffee.UIEffects;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AvatarSetter : MonoBehaviour
{
    [SerializeField] private Image imgBg;
    [SerializeField] private Image imgTorso;
    [SerializeField] private Image imgHead;
    [SerializeField] private Image imgHair;
    [SerializeField] private Image imgLips;    
    [SerializeField] private Image imgGlasses;

    public RectTransform rectTransform;

    /// <summary>
    /// AvatarData is a class, so this is a shared reference; edits made elsewhere show up once the
    /// matching Update method is called.
    /// </summary>
    private AvatarData data;

    public void Init(AvatarData data)
    {
        this.data = data;

        GenerateAvatar();

        imgBg.color = Color.white;
    }

    public void InitPlayer(AvatarData data)
    {
        this.data = data;

        GenerateAvatar();

        imgBg.color = Util.COLOR_TEXT_YELLOW;
    }

    public void UpdateGender()
    {
        // A gender change swaps the head sprite, so the skin colour is reapplied with it.
        imgHead.sprite = Singleton<ResourcesManager>.Instance.GetAvatarHead(data.isFemale);
        imgHead.color = AvatarData.COLOR_SKINS[data.idxColorSkin];
    }

    public void UpdateHair()
    {
        imgHair.sprite = Singleton<ResourcesManager>.Instance.GetAvatarHair(data.idxHair);
        imgHair.color = AvatarData.COLOR_HAIR[data.idxColorHair];
    }

    public void UpdateLips()
    {
        imgLips.sprite = Singleton<ResourcesManager>.Instance.GetAvatarLips(data.idxLips);
        if (data.isFemale)
        {
            imgLips.color = AvatarData.COLOR_LIPS[data.idxColorLips];
        }
        else
        {
            // Male lips are tinted from the hair table by idxColorLips, which GenerateAvatar sets
            // equal to idxColorHair.
            imgLips.color = AvatarData.COLOR_HAIR[data.idxColorLips];
        }
    }

    public void UpdateTorso()
    {
        imgTorso.sprite = Singleton<ResourcesManager>.Instance.GetAvatarTorso(data.idxTorso);
        imgTorso.color = AvatarData.COLOR_TORSO[data.idxColorTorso];
    }

    public void UpdateGlasses()
    {
        // A negative index hides the image and leaves the old sprite in place.
        imgGlasses.enabled = data.idxGlasses >= 0;
        if (data.idxGlasses >= 0)
        {
            imgGlasses.sprite = Singleton<ResourcesManager>.Instance.GetAvatarGlasses(data.idxGlasses);
        }
    }

    /// <summary>
    /// Sets every sprite and colour at once, with the same result as calling each Update method in
    /// turn.
    /// </summary>
    private void GenerateAvatar()
    {
        imgTorso.sprite = Singleton<ResourcesManager>.Instance.GetAvatarTorso(data.idxTorso);

        imgHair.sprite = Singleton<ResourcesManager>.Instance.GetAvatarHair(data.idxHair);
        imgHead.sprite = Singleton<ResourcesManager>.Instance.GetAvatarHead(data.isFemale);
        imgLips.sprite = Singleton<ResourcesManager>.Instance.GetAvatarLips(data.idxLips);

        if (data.idxGlasses >= 0)
        {
            imgGlasses.enabled = true;
            imgGlasses.sprite = Singleton<ResourcesManager>.Instance.GetAvatarGlasses(data.idxGlasses);
        }
        else
        {
            imgGlasses.enabled = false;
        }

        imgHair.color = AvatarData.COLOR_HAIR[data.idxColorHair];
        imgHead.color = AvatarData.COLOR_SKINS[data.idxColorSkin];
        if (data.isFemale)
        {
            imgLips.color = AvatarData.COLOR_LIPS[data.idxColorLips];
        }
        else
        {
            imgLips.color = AvatarData.COLOR_HAIR[data.idxColorLips];
        }
        imgTorso.color = AvatarData.COLOR_TORSO[data.idxColorTorso];
    }
}
