/*
 * Runs one tutorial at a time as a sequence of steps taken from the serialized list. StartTutorial
 * finds the tutorial by type, creates the overlay UI once and starts step 0; each step's start
 * method sets up a dialog or an arrow and hooks a click handler, and that handler calls NextStep,
 * which logs analytics and either starts the following step or completes the tutorial and resets
 * the shared state. Click and multi-click steps lift their target above the overlay with an added
 * Canvas and GraphicRaycaster and remove them when the step ends. buttonAdded records whether the
 * tutorial itself added the target's Button, so cleanup destroys it instead of only unhooking the
 * listener.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour{

    public enum TutorialType {        
        Clicker,        
        CaseOpen,        
        Upgrades,        
        Inventory,
    }

    [SerializeField]
    private TutorialUI tutorialUIPrefab;
    [SerializeField]
    private List<Tutorial> tutorials;

    private TutorialUI tutorialUI;
    private Tutorial currentTutorial;
    /// <summary>
    /// -1 while no tutorial runs; otherwise the index into currentTutorial.steps.
    /// </summary>
    private int currentTutorialStep = -1;

    [HideInInspector]
    public bool IsActiveTutorial;

    /// <summary>
    /// True when the current target's Button was added by the tutorial rather than found on the
    /// object; it decides whether cleanup destroys the Button or only removes the listener.
    /// </summary>
    private bool buttonAdded;

    /// <summary>
    /// Taps counted on the current multi-click step; reset when that step ends or the tutorial
    /// completes.
    /// </summary>
    private int currMulticlickCount;

    public void StartTutorial(TutorialType t) {
        currentTutorial = GetTutorialData(t);
        // The step index is reset even when no tutorial of this type exists; in that case nothing
        // is shown and IsActiveTutorial keeps its value.
        currentTutorialStep = 0;
        if (currentTutorial == null) {
            return;
        }
        IsActiveTutorial = true;
        InitTutorialUI();
        tutorialUI.Show();
        StartTutorialStep();
    }

    private void InitTutorialUI() {
        if(tutorialUI == null) {
            // Created on first use under this object's parent and reused by later tutorials.
            tutorialUI = Instantiate(tutorialUIPrefab, transform.parent, false);
        }
    }

    private void OnSingleClickButton() {
        // When the next step is a multi-click on the same object, only the listener is removed:
        // the Canvas, raycaster and any added Button stay so StartTutorialMultiClick can reuse
        // them and buttonAdded carries over.
        if(currentTutorialStep + 1 < currentTutorial.steps.Count && currentTutorial.steps[currentTutorialStep + 1].type == TutorialStep.Type.Multiclick && currentTutorial.steps[currentTutorialStep].arrowData.targetObject == currentTutorial.steps[currentTutorialStep + 1].multiclickData.targetObject){
            currentTutorial.steps[currentTutorialStep].arrowData.targetObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnSingleClickButton);
            tutorialUI.ToggleArrow(false);
            NextStep();
            return;
        }
        // GraphicRaycaster requires a Canvas, so it is destroyed before the Canvas it depends on.
        Destroy(currentTutorial.steps[currentTutorialStep].arrowData.targetObject.GetComponent<GraphicRaycaster>());
        Destroy(currentTutorial.steps[currentTutorialStep].arrowData.targetObject.GetComponent<Canvas>());
        if(buttonAdded)
            Destroy(currentTutorial.steps[currentTutorialStep].arrowData.targetObject.GetComponent<Button>());
        else
            currentTutorial.steps[currentTutorialStep].arrowData.targetObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnSingleClickButton);
        tutorialUI.ToggleArrow(false);

        NextStep();
    }

    private void OnMulticlickButton() {
        // The first targetClickCount taps only count. The next tap ends the step and resets the
        // counter for a later Multiclick step.
        if(currMulticlickCount < currentTutorial.steps[currentTutorialStep].multiclickData.targetClickCount) {
            currMulticlickCount++;
        }else{
            currMulticlickCount = 0;
            // Same cleanup as a single click; the arrow was already hidden when this step started.
            Destroy(currentTutorial.steps[currentTutorialStep].multiclickData.targetObject.GetComponent<GraphicRaycaster>());
            Destroy(currentTutorial.steps[currentTutorialStep].multiclickData.targetObject.GetComponent<Canvas>());
            if (buttonAdded)
                Destroy(currentTutorial.steps[currentTutorialStep].multiclickData.targetObject.GetComponent<Button>());
            else
                currentTutorial.steps[currentTutorialStep].multiclickData.targetObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnMulticlickButton);
            NextStep();
        }
    }

    private void StartTutorialStep() {
        // currentTutorialStep must be a valid index here; NextStep checks the count before
        // calling.
        switch (currentTutorial.steps[currentTutorialStep].type) {
            case TutorialStep.Type.Click:
                StartTutorialClick();
                break;
            case TutorialStep.Type.Dialog:
                StartTutorialDialog();
                break;
            case TutorialStep.Type.Multiclick:
                StartTutorialMultiClick();
                break;
            case TutorialStep.Type.Custom:
                StartTutorialCustom();
                break;
        }
    }

    private void StartTutorialCustom() {
        // Only CaseOpen steps 1, 5 and 6 are handled; a Custom step at any other index sets
        // nothing up here.
        if (currentTutorial.type == TutorialType.CaseOpen && currentTutorialStep == 1) {
            // The stored target is replaced by the object named Button under its first child, so
            // later reads of this step's arrow data see the inner object.
            Transform target = currentTutorial.steps[currentTutorialStep].arrowData.targetObject.transform.GetChild(0).Find("Button");
            currentTutorial.steps[currentTutorialStep].arrowData.targetObject = target.gameObject;
            StartTutorialClick();
        }else if (currentTutorial.type == TutorialType.CaseOpen && currentTutorialStep == 5) {
            StartCoroutine(TutorialCaseOpenClickItem());
        }else if (currentTutorial.type == TutorialType.CaseOpen && currentTutorialStep == 6) {
            StartCoroutine(TutorialCaseOpenDialogClick());
        }
    }

    private IEnumerator TutorialCaseOpenClickItem() {
        // Waits one frame before reading the target's first child, which then replaces the stored
        // target as in step 1.
        yield return null;

        Transform target = currentTutorial.steps[currentTutorialStep].arrowData.targetObject.transform.GetChild(0);
        currentTutorial.steps[currentTutorialStep].arrowData.targetObject = target.gameObject;
        StartTutorialClick();
    }

    private IEnumerator TutorialCaseOpenDialogClick() {
        // Polls every frame until the active scene's dialog manager reports a dialog type other
        // than None, then until that dialog is activated, and only then points the arrow at the
        // target.
        while (SceneManager.Instance.GetActiveSceneDialogManager().activeDialogType == Dialog.Type.None) {
            yield return null;
        }
        while (!SceneManager.Instance.GetActiveSceneDialogManager().ActiveDialog.IsActivated) {
            yield return null;
        }
        StartTutorialClick();
    }

    private void StartTutorialClick() {
        tutorialUI.ToggleArrow(true);

        StartCoroutine(tutorialUI.HideDialog());

        TutorialArrowData data = currentTutorial.steps[currentTutorialStep].arrowData;

        // Offsets are percentages of the target's sizeDelta added to its world position: a target
        // 200 wide with arrowOffsetX 50 moves the arrow 100 to the right.
        Vector2 pos = new Vector2(data.targetObject.transform.position.x + (data.targetObject.GetComponent<RectTransform>().sizeDelta.x * data.arrowOffsetX / 100),
                    data.targetObject.transform.position.y + (data.targetObject.GetComponent<RectTransform>().sizeDelta.y * data.arrowOffsetY / 100));
        tutorialUI.SetArrowPositionAndRotation(pos, data.arrowRotation);

        // The override-sorting Canvas draws the target in front of canvases with a lower sorting
        // order, and the raycaster lets it receive clicks there.
        data.targetObject.AddComponent<Canvas>();
        data.targetObject.AddComponent<GraphicRaycaster>();
        data.targetObject.GetComponent<Canvas>().overrideSorting = true;
        data.targetObject.GetComponent<Canvas>().sortingOrder = 5;

        if (data.targetObject.GetComponent<Button>() != null)
        {
            data.targetObject.GetComponent<Button>().onClick.AddListener(OnSingleClickButton);
            buttonAdded = false;
        }
        else
        {
            // Objects without a Button get one with no visual transition so a click on them can
            // end the step.
            data.targetObject.AddComponent<Button>();
            data.targetObject.GetComponent<Button>().transition = Selectable.Transition.None;
            data.targetObject.GetComponent<Button>().onClick.AddListener(OnSingleClickButton);
            buttonAdded = true;
        }

    }

    private void StartTutorialDialog() {
        tutorialUI.ToggleArrow(false);
        tutorialUI.ShowDialog(currentTutorial.steps[currentTutorialStep].dialogData.size, currentTutorial.steps[currentTutorialStep].dialogData.anchoredPos, currentTutorial.steps[currentTutorialStep].dialogData.textKey);
        tutorialUI.AddClickListenerToDialogButton(delegate {
            OnDialogClickBackground();
        } );
    }

    private void StartTutorialMultiClick() {
        tutorialUI.ToggleArrow(false);
        StartCoroutine(tutorialUI.HideDialog());
        TutorialMultiClickData data = currentTutorial.steps[currentTutorialStep].multiclickData;
        // A Canvas is already present when the previous click step targeted the same object and
        // left it in place.
        if (data.targetObject.GetComponent<Canvas>() == null)
        {
            data.targetObject.AddComponent<Canvas>();
            data.targetObject.AddComponent<GraphicRaycaster>();
            data.targetObject.GetComponent<Canvas>().overrideSorting = true;
            data.targetObject.GetComponent<Canvas>().sortingOrder = 5;
        }
        if (data.targetObject.GetComponent<Button>() != null){
            data.targetObject.GetComponent<Button>().onClick.AddListener(OnMulticlickButton);
            if(currentTutorialStep > 0)
            {
                // buttonAdded stays true only when the preceding click step on this same object
                // added the Button, so this step's cleanup still destroys it.
                if (currentTutorial.steps[currentTutorialStep - 1].arrowData.targetObject == data.targetObject && buttonAdded)
                {
                    buttonAdded = true;
                }else
                {
                    buttonAdded = false;
                }
            }else
            {
                buttonAdded = false;
            }
        }else{
            data.targetObject.AddComponent<Button>();
            data.targetObject.GetComponent<Button>().transition = Selectable.Transition.None;
            data.targetObject.GetComponent<Button>().onClick.AddListener(OnMulticlickButton);
            buttonAdded = true;
        }
    }

    public void OnDialogClickBackground()
    {
        // Clicks while the dialog is not fully shown are ignored; removing the listener first
        // keeps a second click during hiding from advancing twice.
        if(tutorialUI.currDialogState == TutorialUI.DialogState.Show)
        {
            tutorialUI.RemoveClickListenerFromDialogButton();
            StartCoroutine(OnDialogClickCoroutine());
        }
    }

    private IEnumerator OnDialogClickCoroutine() {
        // The next step starts only after the hide coroutine finishes.
        yield return StartCoroutine(tutorialUI.HideDialog());
        NextStep();
    }

    private void NextStep()
    {
        if(currentTutorial == null)
        {
            Debug.LogError("WTF? tu by som sa nemal dostat!");
        }
        // Logs the step just finished before advancing the index. With three steps, finishing
        // index 2 raises it to 3, which is not below the count, so the tutorial completes.
        SceneManager.Instance.Analytics.LogTutorial(currentTutorial.type, currentTutorialStep);
        currentTutorialStep++;
        if(currentTutorial.steps.Count > currentTutorialStep ) {
            StartTutorialStep();
        }
        else
        {
            PlayerData.Instance.Tutorial.CompleteTutorial(currentTutorial.type);
            IsActiveTutorial = false;
            // All per-run state returns to its initial values before the overlay hides.
            currentTutorial = null;
            currentTutorialStep = -1;
            currMulticlickCount = 0;
            buttonAdded = false;
            tutorialUI.Hide();
        }
    }

    private Tutorial GetTutorialData(TutorialType type) {
        // Returns the first tutorial with the given type, or null when none matches.
        for (int i = 0; i < tutorials.Count; i++) {
            if (tutorials[i].type == type) {
                return tutorials[i];
            }
        }
        return null;
    }
}
