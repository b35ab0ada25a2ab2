/*
 * Base class for a menu screen that lives on its own Canvas. It caches the canvas components,
 * switches them on and off, and runs the show and hide sequence through a small state machine that
 * subclasses extend. Show enables the canvas, calls Init, calls InitDirtyData while isDirty is
 * set, then starts the show animation; Hide starts the hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseScreen : MonoBehaviour
{
    public enum State
    {
        Inactive,
        AnimShow,
        AnimHide,
        Active,
    }

    #region Fields

    [SerializeField]
    private ScreenManager.ScreenType scrType;

    State currState;
    protected bool isDirty = true;

    Canvas canvas;
    CanvasScaler canvasScaler;
    GraphicRaycaster canvasRaycaster;

    #endregion

    public ScreenManager.ScreenType ScrType
    {
        get
        {
            return scrType;
        }
    }

    public State CurrState
    {
        get
        {
            return currState;
        }
    }

    public abstract bool OnBackPressed();

    #region Server methods

    /// <summary>
    /// Must run before Enable or Disable. Until then the cached canvas and raycaster are null, and
    /// those calls throw.
    /// </summary>
    public virtual void OnAwake()
    {
        canvas = GetComponent<Canvas>();
        canvasScaler = GetComponent<CanvasScaler>();
        canvasRaycaster = GetComponent<GraphicRaycaster>();
    }

    public virtual void OnDestroy()
    {

    }

    public void Disable()
    {
        canvas.enabled = false;
        canvasRaycaster.enabled = false;
        // The CanvasScaler is optional and null-checked; the Canvas and GraphicRaycaster are not.
        if (canvasScaler != null)
        {
            canvasScaler.enabled = false;
        }
    }

    public void Enable()
    {
        canvas.enabled = true;
        canvasRaycaster.enabled = true;
        if (canvasScaler != null)
        {
            canvasScaler.enabled = true;
        }
    }

    public void Show()
    {
        Enable();
        Init();
        // The base InitDirtyData clears isDirty, so unless a subclass sets it again this runs on
        // the first Show only.
        if (isDirty)
        {
            InitDirtyData();
        }
        // State stays AnimShow during the animation. The base AnimateShow sets Active at once, so
        // overrides that animate are responsible for moving to Active.
        currState = State.AnimShow;
        AnimateShow();
    }

    public void Hide()
    {
        // Likewise, the base AnimateHide moves straight to Inactive.
        currState = State.AnimHide;
        AnimateHide();
    }

    public virtual void OnUpdate()
    {

    }

    #endregion

    #region Client methods
        
    protected abstract void Init();

    protected virtual void InitDirtyData()
    {
        isDirty = false;
    }

    protected virtual void AnimateShow()
    {
        currState = State.Active;
    }

    protected virtual string SetTitle()
    {
        return string.Empty;
    }

    protected virtual void AnimateHide()
    {
        currState = State.Inactive;
    }

    public virtual void OnAppPause(bool pause, bool quit)
    {

    }

    #endregion
}
