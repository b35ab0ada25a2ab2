/*
 * Base class for a panel that is shown and hidden by toggling the Canvas and GraphicRaycaster on
 * its own object, with hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SubScreen : MonoBehaviour
{
    private Canvas canvas;
    private GraphicRaycaster raycaster;

    void Awake()
    {
        canvas = GetComponent<Canvas>();
        raycaster = GetComponent<GraphicRaycaster>();
        canvas.enabled = false;
        OnAwake();
    }

    public void Show(int extras = 0)
    {
        canvas.enabled = true;
        raycaster.enabled = true;
        OnShow(extras);
    }

    public void Hide()
    {
        // OnHide runs while the panel is still visible.
        OnHide();
        canvas.enabled = false;
        raycaster.enabled = false;
    }

    protected abstract void OnShow(int extras);
    protected virtual void OnHide() { }
    protected virtual void OnAwake() { }
}
