/*
 * Runs a profile dialog with two views: an avatar editor and a paged stats list. Init takes the
 * player's AvatarData from PlayerData and picks the starting view. It opens the editor on first
 * profile creation and stats otherwise, unless the caller forces a state. SetState swaps the
 * panels. For editing it rebuilds the option toggles and colour palette; for stats it fills pooled
 * rows. The editor callbacks write into avatarData and ask the avatar view to redraw the changed
 * part. colorIdx records which palette the swatches edit, so OnColorClicked knows which colour
 * field a swatch sets. Closing marks creation done and broadcasts PROFILE_CHANGE.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class ProfileDialog : Dialog
{
    public enum ProfileState
    {
        None,
        EditProfile,
        Stats
    }

    [SerializeField] AvatarSetter avatar;

    [SerializeField] TMP_InputField inputPlayerName;
    ProfileDialogToggleButton btnHair, btnLips, btnTorso, btnGlasses;
    [SerializeField] TmProFontSetter textHair;

    [SerializeField] UnityEngine.UI.Image btnMale;
    [SerializeField] TmProFontSetter btnMaleText;
    [SerializeField] UnityEngine.UI.Image btnFemale;
    [SerializeField] TmProFontSetter btnFemaleText;
    [SerializeField] TmProFontSetter textTorso;
    [SerializeField] TmProFontSetter textLips;
    [SerializeField] TmProFontSetter textGlasses;

    [SerializeField] UnityEngine.UI.Image[] imgColors;
    [SerializeField] GameObject goColors;

    [SerializeField] TmProFontSetter textColorTitle;

    AvatarData avatarData;
    /// <summary>
    /// Set by the hair, torso, lips and glasses handlers and by the palette tabs. SetColors uses it
    /// to choose the palette shown, and OnColorClicked uses it to choose the AvatarData field
    /// written. The value -1 comes only from glasses, which have no colour.
    /// </summary>
    int colorIdx = 0; // 0 - skin, 1 - hair, 2 - torso, 3 - lips, -1 - none

    [SerializeField] UnityEngine.UI.Image[] imgColorSelectBtns;
    [SerializeField] TmProFontSetter[] textColorSelectBtns;

    [SerializeField] GameObject goVideoIcon;

    [SerializeField] TmProFontSetter textTitle;
    [SerializeField] GameObject goWindowEdit;
    [SerializeField] GameObject goWindowStats;
    [SerializeField] TmProFontSetter textProfileName;
    [SerializeField] UnityEngine.UI.Image imgBtnStats;
    [SerializeField] UnityEngine.UI.Image imgBtnEdit;
    [SerializeField] UnityEngine.UI.Image imgBtnStatsIcon;
    [SerializeField] UnityEngine.UI.Image imgBtnEditIcon;

    [SerializeField] StatItem itemPrefab;
    [SerializeField] RectTransform statsContentParent;
    [SerializeField] UnityEngine.UI.ScrollRect scroll;
    /// <summary>
    /// Pool of stat rows shared by all three stats pages. It only grows; rows beyond the current
    /// page's count are hidden, not destroyed.
    /// </summary>
    List<StatItem> items = new List<StatItem>();
    [SerializeField] TmProFontSetter textStatsTitle;

    List<Stat> statItems;

    /// <summary>
    /// Page 0 is general stats, 1 is inventory and 2 is casino. OnStatsNavClicked wraps it, so it
    /// stays within 0–2.
    /// </summary>
    int currStatsPage = 0;
    /// <summary>
    /// Starts at None so the first SetState call from Init never hits the same-state early return.
    /// </summary>
    ProfileState currState = ProfileState.None;

    bool isFirstTime;

    /// <summary>
    /// avatarData and isFirstTime must be set before SetState, because the edit branch reads both
    /// for the name field, the title, the video icon and the toggle indices.
    /// </summary>
    public void Init(ProfileState forceState = ProfileState.None)
    {
        avatarData = Singleton<PlayerData>.Instance.PlayerAvatar;
        Singleton<PlayerData>.Instance.Stats.UpdateNonSaveStats();
        isFirstTime = !Singleton<PlayerData>.Instance.Tutorial.ProfileCreateCompleted.Value;
        if (forceState == ProfileState.None)
        {
            if (isFirstTime)
                SetState(ProfileState.EditProfile);
            else
                SetState(ProfileState.Stats);
        }
        else
        {
            SetState(forceState);
        }
            

        avatar.Init(avatarData);
        textProfileName.text = avatarData.playerName;
    }

    void SetMainWindowButtonsToggle()
    {
        // Index 0 of the returned array goes to the button background and index 1 to its icon. The
        // bool asks for the highlighted pair when that tab is the current state.
        var spritesStats = Singleton<ResourcesManager>.Instance.GetCasinoButtonSprites(3, currState == ProfileState.Stats);
        imgBtnStats.sprite = spritesStats[0];
        imgBtnStatsIcon.sprite = spritesStats[1];
        var spritesEdit = Singleton<ResourcesManager>.Instance.GetCasinoButtonSprites(4, currState == ProfileState.EditProfile);
        imgBtnEdit.sprite = spritesEdit[0];
        imgBtnEditIcon.sprite = spritesEdit[1];
    }

    void SetState(ProfileState state)
    {
        // Re-selecting the open tab does nothing. Typed name text and the chosen palette are
        // therefore not reset by a repeat click.
        if (currState == state) return;

        currState = state;

        SetMainWindowButtonsToggle();
        if (currState == ProfileState.EditProfile)
        {
            goWindowEdit.gameObject.SetActive(true);
            goWindowStats.gameObject.SetActive(false);
            // The video icon appears only when renaming will go through a rewarded ad, which
            // matches the first-time check in OnRenameClicked.
            goVideoIcon.SetActive(!isFirstTime);

            // Refills the field from the saved name, so text typed but not confirmed is lost when
            // leaving and re-entering the editor.
            inputPlayerName.text = avatarData.playerName;
            colorIdx = 0;
            SetGenderButtons();

            if (isFirstTime)
                textTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Title.Create");
            else
                textTitle.text = I2.Loc.LocalizationManager.GetTranslation("SideMenu.Btn.ProfileEdit");

            // Label order fixes the index meaning: 0–2 are male hair styles (M1–M3) and 3–5 are
            // female (F1–F3). The starting index is avatarData.idxHair.
            btnHair = new ProfileDialogToggleButton(new string[] {
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "M1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "M2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "M3"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "F1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "F2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Hair"), "F3")
        }, avatarData.idxHair, textHair);

            // Same split as hair: entries 0–2 are beards for males and 3–5 are lips for females,
            // all stored in idxLips.
            btnLips = new ProfileDialogToggleButton(new string[] {
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Beard"), "1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Beard"), "2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Beard"), "3"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Lips"), "1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Lips"), "2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Lips"), "3")
        }, avatarData.idxLips, textLips);

            // A stored idxGlasses of -1 means no glasses and is shown as entry 3, "None". For
            // example, -1 opens on "None", while 1 opens on the second style. OnGlassesClicked
            // maps this back.
            btnGlasses = new ProfileDialogToggleButton(new string[] {
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Glasses"), "1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Glasses"), "2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Glasses"), "3"),
            I2.Loc.LocalizationManager.GetTranslation("Profile.None")
        }, avatarData.idxGlasses >= 0 ? avatarData.idxGlasses : 3, textGlasses);

            btnTorso = new ProfileDialogToggleButton(new string[] {
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Torso"), "1"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Torso"), "2"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Torso"), "3"),
            string.Format(I2.Loc.LocalizationManager.GetTranslation("Profile.Torso"), "4")
        }, avatarData.idxTorso, textTorso);

            // colorIdx was reset to 0 above, so the editor always opens on the skin palette.
            SetColors();
        }
        else if (currState == ProfileState.Stats)
        {
            goWindowEdit.gameObject.SetActive(false);
            goWindowStats.gameObject.SetActive(true);
            SetStatsContent();
        }
    }

    void SetStatsContent()
    {
        // Scrolls back to the top on every fill, so a page change never opens mid-list.
        scroll.verticalNormalizedPosition = 1;
        // statItems is replaced only for pages 0–2. Each page's stats are sorted by Order before
        // display.
        if (currStatsPage == 0)
            statItems = Singleton<PlayerData>.Instance.Stats.statsGeneral.Values.OrderBy(s => s.Order).ToList();
        else if (currStatsPage == 1)
            statItems = Singleton<PlayerData>.Instance.Stats.statsInventory.Values.OrderBy(s => s.Order).ToList();
        else if (currStatsPage == 2)
            statItems = Singleton<PlayerData>.Instance.Stats.statsCasino.Values.OrderBy(s => s.Order).ToList();

        textStatsTitle.text = I2.Loc.LocalizationManager.GetTranslation("Stats.Title." + currStatsPage);

        // Grows the pool to fit the page. For example, with 5 pooled rows and 8 stats, three rows
        // are created. A later page of 4 stats reuses rows 0–3 and hides rows 4–7.
        int items_count = this.statItems.Count;
        if (items.Count < items_count)
        {
            for (int i = items.Count; i < items_count; i++)
            {
                var newItem = Instantiate(itemPrefab, statsContentParent, false);
                items.Add(newItem);
            }
        }

        for (int i = 0; i < items_count; i++)
        {
            if (!items[i].gameObject.activeSelf)
                items[i].gameObject.SetActive(true);
            // The first argument is true only for the final visible row.
            items[i].Init(i == items_count - 1, statItems[i].GetName(), statItems[i].GetFormattedValue());
        }

        if (items.Count > items_count)
        {
            for (int i = items_count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnEditBtnClicked()
    {
        SetState(ProfileState.EditProfile);
    }
    public void OnStatsClicked()
    {
        SetState(ProfileState.Stats);
    }

    void SetGenderButtons()
    {
        if (avatarData.isFemale)
        {
            // The unselected gender is dimmed to 0.3 alpha and the selected one shown at full
            // alpha.
            Util.SetButtonAlpha(0.3f, btnMaleText.TextMeshPro, btnMale);
            Util.SetButtonAlpha(1, btnFemaleText.TextMeshPro, btnFemale);
        }
        else
        {
            Util.SetButtonAlpha(1, btnMaleText.TextMeshPro, btnMale);
            Util.SetButtonAlpha(0.3f, btnFemaleText.TextMeshPro, btnFemale);
        }
    }

    void SetColors()
    {
        // textColorSelectBtns must have at least as many entries as imgColorSelectBtns. Tab i is
        // highlighted when it equals colorIdx.
        for (int i = 0; i < imgColorSelectBtns.Length; i++)
        {
            if (colorIdx == i)
                Util.SetButtonAlpha(1, textColorSelectBtns[i].TextMeshPro, imgColorSelectBtns[i]);
            else
                Util.SetButtonAlpha(0.3f, textColorSelectBtns[i].TextMeshPro, imgColorSelectBtns[i]);
        }

        if (colorIdx == 0)
        {
            goColors.SetActive(true);
            textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.Skin");
            // Swatch i shows colour i of the palette, and OnColorClicked receives that same i as
            // the stored colour index. Each palette array therefore needs at least
            // imgColors.Length entries.
            for (int i = 0; i < imgColors.Length; i++)
                imgColors[i].color = AvatarData.COLOR_SKINS[i];
        }
        else if (colorIdx == 1)
        {
            goColors.SetActive(true);
            // For males the hair tab is titled hair and beard, because OnColorClicked keeps male
            // hair and beard colours equal.
            if (avatarData.isFemale)
                textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.Hair");
            else
                textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.HandBeard");
            for (int i = 0; i < imgColors.Length; i++)
                imgColors[i].color = AvatarData.COLOR_HAIR[i];
        }
        else if (colorIdx == 2)
        {
            goColors.SetActive(true);
            textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.Torso");
            for (int i = 0; i < imgColors.Length; i++)
                imgColors[i].color = AvatarData.COLOR_TORSO[i];
        }
        else if (colorIdx == 3)
        {
            goColors.SetActive(true);
            // Males get the hair palette on the lips tab, since their lips slot holds a beard
            // coloured like the hair.
            if (avatarData.isFemale)
            {
                textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.Lips");
                for (int i = 0; i < imgColors.Length; i++)
                    imgColors[i].color = AvatarData.COLOR_LIPS[i];
            }
            else
            {
                textColorTitle.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Set.HandBeard");
                for (int i = 0; i < imgColors.Length; i++)
                    imgColors[i].color = AvatarData.COLOR_HAIR[i];
            }
        }
        else if (colorIdx == -1)
        {
            goColors.SetActive(false);
        }
    }

    public void OnGenderClicked(int idx)
    {
        // Gender unchanged if clicked on current, only skin colors get selected
        if ((avatarData.isFemale && idx == 1) || (!avatarData.isFemale && idx == 0))
        {
            if (colorIdx != 0)
            {
                colorIdx = 0;
                SetColors();
            }
            return;
        }

        avatarData.isFemale = idx == 1;
        avatar.UpdateGender();
        SetGenderButtons();

        // Reset hair and lips if it belongs to other gender
        if (avatarData.isFemale)
        {
            // Moves a male style (0–2) to the first female style (3) so the avatar never shows the
            // other gender's hair or beard. For example, idxHair 1 becomes 3.
            if (avatarData.idxHair <= 2)
            {
                avatarData.idxHair = 3;
                btnHair.SetIndex(avatarData.idxHair);
                avatar.UpdateHair();
            }
            if (avatarData.idxLips <= 2)
            {
                avatarData.idxLips = 3;
                btnLips.SetIndex(avatarData.idxLips);
                avatar.UpdateLips();
            }
        }
        else
        {
            // On switching to male, the lips colour takes the hair colour, so the beard matches
            // the hair as OnColorClicked expects.
            avatarData.idxColorLips = avatarData.idxColorHair;

            // Female styles (3–5) fall back to male style 0, and the toggle label is synced with
            // SetIndex.
            if (avatarData.idxHair > 2)
            {
                avatarData.idxHair = 0;
                btnHair.SetIndex(avatarData.idxHair);
                avatar.UpdateHair();
            }
            if (avatarData.idxLips > 2)
            {
                avatarData.idxLips = 0;
                btnLips.SetIndex(avatarData.idxLips);
                avatar.UpdateLips();
            }
        }
        // After any gender switch the palette returns to skin, matching the clicked-current-gender
        // branch.
        if (colorIdx != 0)
        {
            colorIdx = 0;
            SetColors();
        }
    }

    public void OnHairClicked(int dir)
    {
        // The two extra arguments swap with gender, matching the label split (male 0–2, female
        // 3–5). The index the toggle settles on is copied into idxHair.
        btnHair.OnClick(dir, avatarData.isFemale ? -1 : 3, avatarData.isFemale ? 3 : -1);
        avatarData.idxHair = btnHair.Index;
        avatar.UpdateHair();

        if (colorIdx != 1)
        {
            colorIdx = 1;
            SetColors();
        }
    }

    public void OnLipsClicked(int dir)
    {
        btnLips.OnClick(dir, avatarData.isFemale ? -1 : 3, avatarData.isFemale ? 3 : -1);
        avatarData.idxLips = btnLips.Index;
        avatar.UpdateLips();

        if (colorIdx != 3)
        {
            colorIdx = 3;
            SetColors();
        }
    }

    public void OnTorsoClicked(int dir)
    {
        // Torso and glasses pass -1 for both extra arguments, as their options are the same for
        // either gender.
        btnTorso.OnClick(dir, -1, -1);
        avatarData.idxTorso = btnTorso.Index;
        avatar.UpdateTorso();

        if (colorIdx != 2)
        {
            colorIdx = 2;
            SetColors();
        }
    }

    public void OnGlassesClicked(int dir)
    {
        btnGlasses.OnClick(dir, -1, -1);
        // Entry 3 ("None") is stored as -1, the reverse of the mapping used when the toggle was
        // built.
        avatarData.idxGlasses = btnGlasses.Index == 3 ? -1 : btnGlasses.Index;
        avatar.UpdateGlasses();

        // Glasses have no colour, so the palette is hidden.
        if (colorIdx != -1)
        {
            colorIdx = -1;
            SetColors();
        }
    }

    public void OnColorButtonClicked(int idx)
    {
        // A click on the tab already shown is ignored, avoiding a needless redraw of the swatches.
        if (idx == colorIdx)
            return;

        colorIdx = idx;
        SetColors();
    }

    public void OnColorClicked(int idx)
    {
        if (colorIdx == 0)
        {
            avatarData.idxColorSkin = idx;
            // The skin colour is redrawn through UpdateGender, the same refresh that gender
            // changes use.
            avatar.UpdateGender();
        }
        else if (colorIdx == 1)
        {
            // For males, a hair colour is also written to the lips slot so hair and beard stay the
            // same colour.
            if (!avatarData.isFemale)
            {
                avatarData.idxColorLips = idx;
                avatar.UpdateLips();
            }
            avatarData.idxColorHair = idx;
            avatar.UpdateHair();
        }
        else if (colorIdx == 2)
        {
            avatarData.idxColorTorso = idx;
            avatar.UpdateTorso();
        }
        else if (colorIdx == 3)
        {
            // The mirror case: a male beard colour is also applied to the hair.
            if (!avatarData.isFemale)
            {
                avatarData.idxColorHair = idx;
                avatar.UpdateHair();
            }
            avatarData.idxColorLips = idx;
            avatar.UpdateLips();
        }
    }

    public void OnRenameClicked()
    {
        if (!isFirstTime)
        {
            // After the first profile, a rename is applied only inside the callback given to
            // ShowRewardedAd. Nothing changes unless AdsManager invokes it.
            Singleton<AdsManager>.Instance.ShowRewardedAd(Analytics.VIDEO_LOCATION.UserRename, delegate
            {
                Singleton<SceneManager>.Instance.Analytics.LogVideoCompleted(Analytics.VIDEO_LOCATION.UserRename);
                // Empty input becomes the localized anonymous name in both the field and the
                // profile. The saved name is upper-cased, so "ann" is stored as "ANN".
                if (inputPlayerName.text == string.Empty)
                    inputPlayerName.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Anonymous");
                avatarData.playerName = inputPlayerName.text.ToUpper();
                textProfileName.text = avatarData.playerName;
                EventManager.Broadcast(EVENT.PROFILE_CHANGE);
            });
        }
        else
        {
            if (inputPlayerName.text == string.Empty)
                inputPlayerName.text = I2.Loc.LocalizationManager.GetTranslation("Profile.Anonymous");
            avatarData.playerName = inputPlayerName.text.ToUpper();
            textProfileName.text = avatarData.playerName;
            EventManager.Broadcast(EVENT.PROFILE_CHANGE);
        }
    }

    public void OnTopPlayersClicked()
    {
        Singleton<SceneManager>.Instance.GameServices.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
    protected override void OnBackPressedInternal()
    {
        // Closing the first-time dialog marks creation complete. From then on Init opens on stats
        // and renames need an ad.
        if (isFirstTime)
            Singleton<PlayerData>.Instance.Tutorial.ProfileCreateCompleted.Set(true);

        // Reset so the next Init's SetState call is not skipped by the same-state guard.
        currState = ProfileState.None;
        EventManager.Broadcast(EVENT.PROFILE_CHANGE);
        Hide();
    }
    public void OnClosePressed()
    {
        // stateActive comes from the Dialog base; the close button does nothing while it is false.
        if (!stateActive) return;

        OnBackPressed();
    }

    public void OnStatsNavClicked(int diff)
    {
        // Wraps around the three pages. For example, page 2 plus 1 gives 3, which becomes 0, and
        // page 0 minus 1 gives -1, which becomes 2.
        currStatsPage += diff;
        if (currStatsPage < 0) currStatsPage = 2;
        if (currStatsPage > 2) currStatsPage = 0;
        SetStatsContent();
    }
}
