// Stand-in for TextMesh Pro's TMP_FontAsset: a font asset reference, nothing rendered.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
