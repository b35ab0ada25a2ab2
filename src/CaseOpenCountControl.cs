/*
 * Draws a row of numbered slots showing how many cases may be opened and which one is current.
 * Init labels the slots from 1 up and styles the first maxOpen slots as available. It highlights
 * the slot for currOpen, which is one-based, and dims the others. InitData then only moves the
 * highlight, so Init has to run first, because InitData resets the slot that Init stored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CaseOpenCountControl : MonoBehaviour {
    [SerializeField]
    private Image[] imgBg;
    [SerializeField]
    private TmProFontSetter[] textNumbers;
    /// <summary>
    /// Zero-based, so currOpen 3 maps to index 2.
    /// </summary>
    private int currOpenIdx;

    public void Init(int maxOpen, int currOpen) {
        this.currOpenIdx = currOpen - 1;
        int cnt = 1;
        for(int i = 0; i < this.imgBg.Length; i++) {
            // Labels run from 1 to the number of background images, and textNumbers needs at least
            // that many entries.
            this.textNumbers[i].text = cnt.ToString();
            cnt++;
            if(i < maxOpen) {
                // Takes the image colour at full alpha. Both branches below then overwrite the
                // text colour.
                this.textNumbers[i].color = Util.SetAlpha(this.imgBg[i], 1);
                this.imgBg[i].color = Util.SetAlpha(this.imgBg[i], 1);
                if(this.currOpenIdx == i) {
                    this.imgBg[i].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(true);
                    this.textNumbers[i].color = Util.COLOR_BUTTON_GREEN;
                } else {
                    this.imgBg[i].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(false);
                    this.imgBg[i].color = Util.COLOR_WHITE;
                    this.textNumbers[i].color = Util.COLOR_TEXT_GREY;
                }
            } else {
                this.imgBg[i].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(false);
                // Slots past maxOpen are dimmed to 0.3 alpha, and their numbers to 0.1.
                this.imgBg[i].color = Util.SetAlpha(imgBg[i], 0.3f);
                this.textNumbers[i].color = Util.COLOR_TEXT_GREY;
                this.textNumbers[i].color = Util.SetAlpha(this.textNumbers[i].TextMeshPro, 0.1f);
            }
        }
    }

    /// <summary>
    /// currOpen has to be between 1 and the number of slots, otherwise the index goes out of range.
    /// </summary>
    public void InitData(int currOpen) {
        this.imgBg[this.currOpenIdx].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(false);
        this.textNumbers[this.currOpenIdx].color = Util.COLOR_TEXT_GREY;
        this.currOpenIdx = currOpen - 1;
        this.imgBg[this.currOpenIdx].sprite = Singleton<ResourcesManager>.Instance.GetCaseOpenCountSpr(true);
        this.textNumbers[this.currOpenIdx].color = Util.COLOR_BUTTON_GREEN;
    }
}
