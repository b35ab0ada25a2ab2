/*
 * Shows a pin's challenge objectives and rewards in a dialog. Init stores the template, sets the
 * title in the current language and grows a pool of task rows to fit the objectives. It then fills
 * the reward slots and starts a coroutine that, one frame later, fills the rows and hides any
 * spare ones. The coroutine also resets the scroll and turns scrolling off for short lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PinChallengeDialog : Dialog
{
    [SerializeField] TmProFontSetter textTitle;

    [SerializeField] ScrollRect scroll;
    [SerializeField] ChallengeTaskUI itemPrefab;
    [SerializeField] RectTransform contentParent;
    /// <summary>
    /// Needs at least as many slots as the template has rewards; unused slots are hidden.
    /// </summary>
    [SerializeField] PinRewardUIItem[] rewardsUI;

    PinTemplate data;

    /// <summary>
    /// Rows are reused across Init calls and never destroyed; surplus rows are only deactivated.
    /// </summary>
    List<ChallengeTaskUI> items = new List<ChallengeTaskUI>();

    public void Init(PinTemplate data)
    {
        this.data = data;

        textTitle.text = data.names[Util.currLangIdx];

        scroll.enabled = true;

        int count = data.objectives.Count;

        // For example, 2 pooled rows and 5 objectives creates 3 new rows.
        if (items.Count < count)
        {
            for (int i = items.Count; i < count; ++i)
            {
                items.Add(Instantiate(itemPrefab, contentParent.transform, false));
            }
        }

        SetupRewardItem();

        StartCoroutine(InitCoroutine(count));
    }

    private void SetupRewardItem()
    {
        for (int i = 0; i < data.rewards.Count; ++i)
        {
            rewardsUI[i].gameObject.SetActive(true);
            rewardsUI[i].Init(data.rewards[i]);
        }

        for (int i = data.rewards.Count; i < rewardsUI.Length; ++i)
        {
            rewardsUI[i].gameObject.SetActive(false);
        }
    }

    IEnumerator InitCoroutine(int count)
    {
        yield return null;

        for (int i = 0; i < count; ++i)
        {
            if (!items[i].gameObject.activeSelf)
            {
                items[i].gameObject.SetActive(true);
            }
            // Rows get a 1-based number and the task's completion state from the player's pins.
            items[i].Init(data, data.objectives[i], i + 1, Singleton<PlayerData>.Instance.Pins.IsTaskCompleted(data.id, data.objectives[i].id), this);
        }

        if (items.Count > count)
        {
            for (int i = count; i < items.Count; ++i)
            {
                items[i].gameObject.SetActive(false);
            }
        }

        scroll.horizontalNormalizedPosition = 0.0f;

        // With 0 to 2 objectives scrolling is disabled, and the view stays at its start position.
        if (count < 3)
        {
            scroll.enabled = false;
        }
        else
        {
            scroll.enabled = true;
        }
    }

    protected override void OnBackPressedInternal()
    {
        if (!stateActive)
        {
            return;
        }

        Hide();
    }
}
