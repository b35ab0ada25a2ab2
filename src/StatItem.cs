/*
 * Fills one row of a statistics list with a label and a value, hiding the row's image on the last
 * row.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatItem : MonoBehaviour
{
    [SerializeField] Image img = default;
    [SerializeField] TmProFontSetter textDesc = default;
    [SerializeField] TmProFontSetter textValue = default;

    public void Init(bool last, string textDesc, string textValue)
    {
        img.enabled = !last;
        this.textDesc.text = textDesc;
        this.textValue.text = textValue;
    }
}
