using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Floating texts on the scene's canvas (money earned or spent, XP, clicker taps): each one appears
/// at a point, rises and fades out, then is removed.
/// </summary>
public class ClicksTextController : Singleton<ClicksTextController>
{
    public static readonly Color COLOR_MONEY = new Color32(92, 214, 92, 255);
    public static readonly Color COLOR_MONEY_NEG = new Color32(235, 75, 75, 255);
    public static readonly Color COLOR_XP = new Color32(94, 170, 255, 255);
    public static readonly Color COLOR_CLICKER_CRITICAL = new Color32(255, 200, 40, 255);
    public static readonly Color COLOR_CLICKER_CASE = new Color32(211, 46, 230, 255);

    private const float RISE = 150f;
    private const float MOVE_TIME = 1f;
    private const float FADE_TIME = 0.5f;
    /// <summary>
    /// Largest sideways shift of a text that asks for one, so quick taps at one spot don't cover
    /// each other.
    /// </summary>
    private const float RANDOM_OFFSET_X = 40f;

    [SerializeField] private TextMeshProUGUI textPrefab;

    private RectTransform rect;

    /// <summary>
    /// The canvas area the texts are placed in; positions passed to ShowText are local to it.
    /// </summary>
    public RectTransform Rect
    {
        get
        {
            return rect;
        }
    }

    /// <summary>
    /// Each scene has its own canvas and its own controller.
    /// </summary>
    protected override bool IsDontDestroyOnLoad { get { return false; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// With a delay the text stays hidden until its rise starts.
    /// </summary>
    public void ShowText(Vector2 localPos, string text, Color color, bool randomOffset, float delay = 0f)
    {
        if (randomOffset)
        {
            localPos.x += Random.Range(-RANDOM_OFFSET_X, RANDOM_OFFSET_X);
        }

        TextMeshProUGUI item = Instantiate(textPrefab, rect, false);
        item.text = text;
        item.color = color;
        item.rectTransform.anchoredPosition = localPos;
        item.gameObject.SetActive(delay <= 0f);

        item.rectTransform.DOAnchorPosY(localPos.y + RISE, MOVE_TIME).SetDelay(delay).OnStart(() =>
        {
            item.gameObject.SetActive(true);
        });
        item.DOFade(0f, FADE_TIME).SetDelay(delay + MOVE_TIME - FADE_TIME).OnComplete(() =>
        {
            Destroy(item.gameObject);
        });
    }

    /// <summary>
    /// Shows the text where the pointer last was (the tap that caused it).
    /// </summary>
    public void ShowTextPointerPos(string text, Color color, bool randomOffset = false, float delay = 0f)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, Camera.main, out localPos);
        ShowText(localPos, text, color, randomOffset, delay);
    }
}
