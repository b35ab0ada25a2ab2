/*
 * A list row that only sets its description text; the serialized icon stays as configured.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankDialogItemUI : MonoBehaviour
{
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private TmProFontSetter textDesc;

    public void Init(String text)
    {
        textDesc.text = text;
    }
}
