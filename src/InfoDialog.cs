/*
 * Shows a title and a message with a chosen alignment and a single OK button; in first-scene mode,
 * dismissing it loads the start scene instead of hiding.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoDialog : Dialog
{
    [SerializeField] private TmProFontSetter textTitle;
    [SerializeField] private TmProFontSetter textDesc;
    
    private bool firstScene;
    
    protected override void OnBackPressedInternal()
    {
        if(firstScene)
        {
            Singleton<SceneManager>.Instance.LoadScene("start");
        }
        else
        {
            Hide();
        }
    }
    
    public void Init(string title, string message, TextAlignmentOptions descAlignment, bool firstScene)
    {
        textTitle.text = title;
        textDesc.TextMeshPro.alignment = descAlignment;
        textDesc.text = message;
        this.firstScene = firstScene;
    }

    public void OnOkPressed()
    {
        if(!stateActive)
            return;

        // The first-scene path loads the start scene without the menu sound; the other path plays
        // the sound and then hides.
        if(firstScene)
        {
            Singleton<SceneManager>.Instance.LoadScene("start");
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.soundMenuPositive);
            OnBackPressedInternal();
        }
    }
}
