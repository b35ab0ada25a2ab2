// Stand-in for TextMesh Pro's TextAlignmentOptions: the members the game uses, with TextMesh Pro's numbers.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 513,
        Center = 514
    }
}
